/*
 * Parameter manager for the LevelControl DTM, built on the shared DTMLib Manager. It provides
 * cloning, display-id trimming, the print stylesheet path, parameter functions looked up by device
 * index and internal id, and the setup of the device config loader that DeviceDescriptionManager
 * calls before each description load. Saving as factory settings is a chain: it reads the XML
 * description from the latest firmware zip, loads it into mDocument, writes the current values of
 * writable parameters into their factoryValue elements, and then shows a save dialog whose FileOk
 * handler writes mDocument to disk. mDocument is shared between these steps.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;
using System.Xml;

using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.XML;
using DRASATOR.DTMLib.Loader;

using DRASATOR.LevelControlLib.Configuration;
using DRASATOR.DTMLib.Firmware;

namespace DRASATOR.LevelControlLib.Parameter
{
    public class Manager : DTMLib.Parameter.Manager
    {
        /// <summary>
        /// Maintains the zipfiles.
        /// </summary>
        private FirmwareZipfileManager mFirmwareZipfileManager = null;
        
        /// <summary>
        /// Kept as the base DTMBObase and cast to DTMBO wherever settings are needed; that cast
        /// gives null for other BO types.
        /// </summary>
        private Ixmetia.DTMKit.DTMBObase mBO;

        #region constructor

        // The parameters can be made before the kernel; then they keep a localization of their own.
        public Manager(Ixmetia.DTMKit.DTMBObase bo)
            : base(bo, bo.Kernel?.Localization ?? new Ixmetia.Common.Localization.LocalizationManager())
        {
            mBO = bo;
        }

        #endregion //constructor

        /// <summary>
        /// Builds a new Manager from the same BO instead of copying this instance's fields.
        /// </summary>
        public override DTMLib.Parameter.Manager Clone
        {
            get
            {
                return new Manager(this.BO);
            }
        }

        /// <summary>
        /// Cuts the id at its first dot: "12.3.4" becomes "12". A null, empty or dot-free id is
        /// left unchanged, and any exception replaces the id with an error marker.
        /// </summary>
        public override void GetDisplayId(ref string _id)
        {
            try
            {
                if (_id != null && _id.Length > 0)
                {
                    int pos = _id.IndexOf('.');
                    if (pos > -1)
                    {
                        string[] idHelper = _id.Split('.');
                        _id = idHelper[0];
                    }
                }
            }
            catch
            {
                _id = "DisplayID-Error!";
            }
        }

        /// <summary>
        /// Returns the full path of the XSL print style file from the DTMBO file settings.
        /// </summary>
        protected override string GetXslPrintFile()
        {
            return (mBO as DTMBO).Settings.DtmFileSettings.XSLPrintStyleFile.FullName;
        }

        /// <summary>
        /// The int arguments are cast to uint for the lookup. A found parameter is wrapped in a
        /// ParameterFunctionBase bound to InstanceDataSet, and a missing one gives null.
        /// </summary>
        protected override Ixmetia.IDTMKitRemote.Kernel.IFunction GetParameterFunction(int deviceIndex, int internalId)
        {
            Ixmetia.DTMKit.DeviceDescription.Parameter param = GetParameter((uint)deviceIndex, (uint)internalId);

            if (param != null)
            {
                return new DTMLib.Parameter.ParameterFunctionBase(mBO, this.InstanceDataSet, param);
            }

            return null;
        }

        #region saveAsFactorySettings

        /// <summary>
        /// Liste der Parameter, welche überschrieben werden müssen. Die Key enthält
        /// die Adresse des Objekts und der Value den Wert.
        /// </summary>
        private Hashtable mOverwrittenFunctionAdresses = new Hashtable();       

        /// <summary>
        /// Set by SaveAsFactorySettings, changed by WriteFactorySettingsToDom and written by
        /// FileOk_EventHandler. It holds only the most recent description loaded.
        /// </summary>
        XmlDocument mDocument;

        // save current parameter settings as factory settings.
        public void SaveAsFactorySettings()
        {
            // get xml-string from content of the device description file.
            string xmlDocString = GetXmlStringOfDescriptionFile();

            //XML-Handling -> add factory setting
            mDocument = LoadDeviceDescription(xmlDocString);

            // add factory setting.
            WriteFactorySettingsToDom();

            // open dialog to save as file.
            SaveFactorySettingsFile();
        }

        /// <summary>
        /// Parses the string into a new DOM without schema validation. Malformed XML throws
        /// XmlException to the caller.
        /// </summary>
        private XmlDocument LoadDeviceDescription(string deviceDescriptionXMLString)
        {
            XmlDocument testDoc = new XmlDocument();

            testDoc.LoadXml(deviceDescriptionXMLString);
            
            return testDoc;
        }

        /// <summary>
        /// Reports a schema validation failure through the kernel with a localized message and the
        /// validation exception.
        /// </summary>
        private void ValReader_ValidationEventHandler(object o, System.Xml.Schema.ValidationEventArgs e)
        {
            this.BO.Kernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "ERR_TEXT_DEVICEDESCRIPTION_VALIDATION_FAILED"), e.Exception);
        }

        /// <summary>
        /// Builds a new zip manager on each call, using the unpacked parameter description
        /// directory. Any failure while reading the description file from the latest zip is turned
        /// into a localized "no description file" exception, and the first exception is not kept.
        /// If there is no zip at all, a "no zip file" exception is thrown.
        /// </summary>
        private string GetXmlStringOfDescriptionFile()
        {
            mFirmwareZipfileManager = new FirmwareZipfileManager(
                (mBO as DTMBO).Settings.FirmwarePath.FullName,
                (mBO as DTMBO).Settings.DtmFileSettings.UnpackedParameterDescriptionDirectory.FullName,
                (mBO as DTMBO).Settings.FirmwareZipfilePrefix);

            System.IO.FileInfo file = null;
            FirmwareZipfile latestFirmwareZipfile = mFirmwareZipfileManager.LatestFirmwareZipfile;
            string xmlDeviceDescription;

            if (latestFirmwareZipfile != null)
            {
                try
                {
                    file = latestFirmwareZipfile.GetFile((mBO as DTMBO).Settings.DtmFileSettings.XMLDeviceDescriptionFile.Name);
                    xmlDeviceDescription = Util.ReadXML(file.FullName);
                }
                catch (Exception)
                {
                    throw new Exception(Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "ERR_TEXT_DEVICEDESCRIPTION_NO_DESCRIPTIONFILE"));
                }
            }
            else
            {
                throw new Exception(Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "ERR_TEXT_DEVICEDESCRIPTION_NO_ZIPFILE"));
            }

            return xmlDeviceDescription;
        }

        /// <summary>
        /// Only non-null, writable parameters are handled. Each one is found in the DOM by its
        /// accessInternal internalId, which is "#" plus the lowercase hex slot address. Parameters
        /// with no matching node are skipped.
        /// </summary>
        private void WriteFactorySettingsToDom()
        {
            foreach (Ixmetia.DTMKit.DeviceDescription.Parameter parameter in this.Parameters)
            {
                if ((parameter != null) && (parameter.ReadOnly == false))
                {
                    //create new internalId-String
                    string internalId = "#" + parameter.SlotAddress.ToString("x");   //always lowercase required

                    //find value in xml structure by internalId
                    System.Xml.XmlNode ParamValueNode;

                    //handle that internalId is the attribute to look for. '#004f001c' also '#4f001c'
                    ParamValueNode = null;
                    // Ids shorter than 8 hex digits are tried unpadded first, then with one more
                    // leading zero each time up to 8 digits. Slot 0x4f001c gives missingZeros = 9
                    // - 7 = 2 and tries "#4f001c", "#04f001c" and then "#004f001c".
                    if (parameter.SlotAddress.ToString("X").Length < 8)
                    {
                        int initialLength = internalId.Length;                  // length of first internalId
                        int correctInternalIdLength = 9;
                        int missingZeros = correctInternalIdLength - initialLength;
                        for (int i = missingZeros; i >= 0; i--)
                        {
                            if (i == missingZeros)
                            {
                                ParamValueNode = mDocument.DocumentElement.SelectSingleNode("//accessInternal[@internalId=\"" + internalId + "\"]");
                                if (ParamValueNode == null)
                                {
                                    //no result so insert zeros in the loop and search again.
                                    continue;
                                }
                                else
                                {
                                    break;
                                }
                            }
                            else
                            {
                                internalId = internalId.Insert(1, "0");    //always lowercase required
                                ParamValueNode = mDocument.DocumentElement.SelectSingleNode("//accessInternal[@internalId=\"" + internalId + "\"]");
                                //break out after a result was found, else the correct internalId is not read e.g. for 0_008f001f
                                if (ParamValueNode != null)
                                {
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        // An id of 8 hex digits is looked up once, exactly as formatted.
                        ParamValueNode = mDocument.DocumentElement.SelectSingleNode("//accessInternal[@internalId=\"" + internalId + "\"]");      //always lowercase required
                    }

                    //get parent node, which is e.g. numeralParameter
                    if (ParamValueNode != null)
                    {
                        // Scans the direct children of the accessInternal element's grandparent
                        // for the node that holds the factory value.
                        XmlNode parentNode = ParamValueNode.ParentNode.ParentNode;
                        if (parentNode != null)
                        {
                            XmlNodeList nodeList = parentNode.ChildNodes;      //get child node, including the factoryValue
                            if (nodeList != null)
                            {
                                foreach (XmlNode child in nodeList)
                                {
                                    // Only children named numeralParameter, numeralValue,
                                    // selectionParameter or selectionValue reach SetFactoryValue.
                                    // Every other name moves on to the next child.
                                    switch (child.Name)
                                    {
                                        case "numeralParameter":
                                            break;
                                        case "numeralValue":
                                            break;
                                        case "selectionParameter":
                                            break;
                                        case "selectionValue":
                                            break;

                                        case "stringParameter":                         //no factorySetting present in this case
                                            continue;
                                            
                                        case "function":                                //no factorySetting present in this case
                                            continue;

                                        default:
                                            continue;
                                    }

                                    SetFactoryValue(parameter, child);
                                }
                            }
                        }
                    }
                }

            }//END-LOOP
        }

        /// <summary>
        /// Writes the value from InstanceDataSet, as text, into the first factoryValue child. If
        /// Read returns null or there is no factoryValue child, the DOM is left unchanged.
        /// </summary>
        private void SetFactoryValue(Ixmetia.DTMKit.DeviceDescription.Parameter parameterObj, XmlNode child)
        {
            if (child.ChildNodes.Count > 0)
            {
                foreach (XmlNode grandChild in child.ChildNodes)           //search factoryValue
                {
                    if (grandChild.Name == "factoryValue" && (this.InstanceDataSet.Read(parameterObj)) != null)
                    {
                        grandChild.InnerText = ((this.InstanceDataSet.Read(parameterObj)).Value).ToString();   //get the value already displayed
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The writing happens in the FileOk handler, so cancelling the dialog leaves no file
        /// behind. The dialog's return value is not used.
        /// </summary>
        private void SaveFactorySettingsFile()
        {
            SaveFileDialog dlgSaveFile = new SaveFileDialog();
            dlgSaveFile.Filter = "xml (*.xml)|*.xml|All files (*.*)|*.*";
            dlgSaveFile.AddExtension = true;
            dlgSaveFile.DefaultExt = "xml";
            dlgSaveFile.FileOk +=new CancelEventHandler(FileOk_EventHandler);
            dlgSaveFile.ShowDialog();
        }

        /// <summary>
        /// Saves mDocument as indented UTF-8 to the chosen path. Any failure is reported through
        /// the kernel with a localized message instead of being thrown.
        /// </summary>
        private void FileOk_EventHandler(object o,CancelEventArgs e)
        {

			try
			{			
				SaveFileDialog localDialog = o as SaveFileDialog;

				XmlTextWriter writer = new XmlTextWriter(localDialog.FileName, System.Text.Encoding.UTF8);		// overwrite existing file, if it already exists!
				writer.Formatting = System.Xml.Formatting.Indented;	// format the xml-output
				mDocument.Save(writer);
				writer.Close();
			}
            catch (Exception exp)
            {
                this.BO.Kernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "ERR_TEXT_SAVEFACTORYSETTINGS_FAILED"), exp);
            }
        }

        #endregion //saveAsFactorySettings

        /// <summary>
        /// Throws ArgumentException for a null or empty version. The BO is cast straight to DTMBO.
        /// If its Settings are null, the existing loader is kept. Otherwise a new
        /// DeviceConfigLoader for this version replaces the inherited mDeviceConfigLoader.
        /// </summary>
        public void InitDeviceConfigLoader(string firmwareVersion)
        {
            if (string.IsNullOrEmpty(firmwareVersion)) throw new ArgumentException("Firmware version not specified.", "firmwareVersion");

            DRASATOR.LevelControlLib.Configuration.DtmSettings dtmSettings = ((DTMBO)this.mBO).Settings;
            if (dtmSettings != null)
            {
                DRASATOR.LevelControlLib.Configuration.DtmFileSettings dtmFileSettings = dtmSettings.DtmFileSettings;
                this.mDeviceConfigLoader = new DeviceConfigLoader(dtmFileSettings.FirmwareDirectory.FullName,
                                                                dtmFileSettings.UnpackedFirmwareDirectory.FullName,
                                                                dtmSettings.FirmwareZipfilePrefix,
                                                                firmwareVersion);
            }
        }
    }
}
