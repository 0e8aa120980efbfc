/*
 * Picks a device description XML file out of firmware zip files, reads it, and feeds it into a
 * Manager's device views, either through an XML parameter loader or through a binary hook that
 * subclasses fill in. Three entry paths lead into the shared LoadDeviceDecription. A project
 * restored from persistence uses its stored firmware version and falls back to the newest zip. A
 * fresh project uses the newest zip. A connected device uses its reported version and variant, but
 * only after a consistency check. After parsing, old parameter values are copied into the new
 * views and the firmware version is written into each enabled sub-device's parameter, with hooks
 * before parsing, per sub-device and at the end; the protected zip manager field must be set
 * before any load or consistency call.
 */
using System;
using System.Collections;
using System.Globalization;
using System.IO;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Loader;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.XML;
using ParameterDataType = Ixmetia.ProtocolContract.ParameterDataType;


namespace DRASATOR.DTMLib.Parameter
{
    using Util = Ixmetia.DTMKit.XML.Util;

    public abstract class DeviceDescriptionManager
    {
        /// <summary>
        /// Variant used for every load that is not tied to a connected device; it selects the file
        /// "Default.xml".
        /// </summary>
        private const string DEFAULT_VARIANT_CODE = "Default";
        /// <summary>
        /// Its kernel supplies localization and, once cast, the persistence flag, the device type
        /// and the error logger.
        /// </summary>
        protected DTMBO mBO = null;
        /// <summary>
        /// When true, XML parsing receives each sub-device's type identifier string instead of an
        /// empty string.
        /// </summary>
        private bool mUseTypeIdentfierStringForParsing = false;
        /// <summary>
        /// This flag and the next are handed to every loader that the default
        /// CreateXmlParameterLoader builds; their effect lies in that loader.
        /// </summary>
        private bool mDoCompareDependenciesOffline = false;
        private bool mDoCompareDependenciesOnline = false;
        /// <summary>
        /// Starts at -1, so a subclass must set it before any load reaches an enabled sub-device,
        /// or SetFirmwareVersionInQuanevelProject throws.
        /// </summary>
        private int mAdressFirmwareVersion = -1;
        /// <summary>
        /// Not assigned in this class, yet every load and consistency call goes through it, so it
        /// must be set beforehand.
        /// </summary>
        protected FirmwareZipfileManager mFirmwareZipfileManager = null;

        /// <summary>
        /// Names tried, in the order they were added, when "&lt;variant&gt;.xml" is missing from a
        /// zip.
        /// </summary>
        private ArrayList mAlternativeDeviceDescriptionFilenames = new ArrayList();
        /// <summary>
        /// Chooses the XML or binary branch in LoadDeviceDecription; the constructor overwrites
        /// this default.
        /// </summary>
        protected ParameterLoaderType mParameterLoaderType = ParameterLoaderType.XML;

        #region DeviceFamily specific functions
        /// <summary>
        /// Factory hook for a zip manager that fits the device family.
        /// </summary>
        protected abstract FirmwareZipfileManager CreateFirmwareZipfileManager(string firmwareDirectory, string unzipDirectory, DeviceFamily deviceFamily, bool isPumpDriveReel, string firmwareZipfilePrefix);
        #endregion
        /// <summary>
        /// Keeps only the business object and the loader type.
        /// </summary>
        protected DeviceDescriptionManager(DTMBO bo, string firmwareDirectory, string unzipDirectory, DeviceFamily deviceFamily, ParameterLoaderType loaderType)
        {
            mBO = bo;
            mParameterLoaderType = loaderType;
        }


        /// <summary>
        /// Resolved through the kernel on every access, so mBO must already be set.
        /// </summary>
        protected Ixmetia.Common.Localization.ILocalizationManager Localization
        {
            get { return mBO.Kernel.Localization; }
        }

        public bool UseTypeIdentfierStringForParsing
        {
            get
            {
                return mUseTypeIdentfierStringForParsing;
            }
            set
            {
                mUseTypeIdentfierStringForParsing = value;
            }
        }

        public bool DoCompareDependenciesOffline
        {
            get { return mDoCompareDependenciesOffline; }
            set { mDoCompareDependenciesOffline = value; }
        }

        public bool DoCompareDependenciesOnline
        {
            get { return mDoCompareDependenciesOnline; }
            set { mDoCompareDependenciesOnline = value; }
        }

        /// <summary>
        /// A negative value means no address is configured, and SetFirmwareVersionInQuanevelProject
        /// then throws.
        /// </summary>
        protected int AdressFirmwareVersion
        {
            get { return mAdressFirmwareVersion; }
            set { mAdressFirmwareVersion = value; }
        }

        /// <summary>
        /// Appends the name only when it is non-empty and not yet listed, so null, empty and
        /// duplicate names leave the list unchanged.
        /// </summary>
        protected bool AddAlternativeDeviceDescriptionFilename(string filename)
        {
            if (filename != null && filename.Length > 0 && !mAlternativeDeviceDescriptionFilenames.Contains(filename))
                mAlternativeDeviceDescriptionFilenames.Add(filename);
            return (false);
        }

        /// <summary>
        /// Loads symboltable in ddf. If no GSD is loaded the latest symboltable version will be loaded.
        /// </summary>
        /// <param name="manager"></param>
        public void LoadDeviceDescription(Manager manager)
        {
            // The cast is needed for the persistence flag, the device type and the logger; a
            // kernel of any other type throws InvalidCastException.
            var kernel = (DRASATOR.DTMLib.Engine.Kernel)mBO.Kernel;
            if (kernel.IsLoadedByPersistence)
            {
                // This is null when the stored version has no installed zip; the fallback below
                // handles that case.
                FirmwareZipfile zipFile = this.mFirmwareZipfileManager.GetFirmwareZipfile(manager.DeviceDescriptionFirmwareVersion);
                // Stays empty for local entry devices, which get no XML at all.
                string XML = string.Empty;
                string version = manager.DeviceDescriptionFirmwareVersion;
                //do not load DD-XML for LocalEntryDevice
                if (kernel.DRASATORDeviceType.DeviceProtocol != DeviceProtocolType.LocalEntryDevice)
                {
                    if (zipFile == null)
                    {
                        //Device with an firmware version out of data were loaded.
                        //Load the device description of the newest firmwareversion (Abwahrtspackage 'DD_UPDATE').
                        zipFile = this.mFirmwareZipfileManager.LatestFirmwareZipfile;
                        // The newest zip's version replaces the project's version, so the views
                        // and the firmware parameter record the version that was actually loaded.
                        version = zipFile.Version;
                        kernel.ErrorLogger.Warn(
                           string.Format("Project firmware version '{0}' can not be found in the Zips of installed DTM. Device description from latest firmware zipfile '{1}' will be loaded",
                                          manager.DeviceDescriptionFirmwareVersion,
                                          zipFile.Version));
                    }
                    FileInfo deviceDecriptionFile = this.GetDeviceDescriptionXmlFile(zipFile, DeviceDescriptionManager.DEFAULT_VARIANT_CODE);
                    XML = this.ReadDeviceDescription(deviceDecriptionFile);
                }
                // Passing the same manager as the old manager skips BuildViews and makes the
                // existing views the source of their own old values.
                this.LoadDeviceDecription(manager, version, XML, false, manager);
            }
            else
                this.LoadLatestDeviceDecription(manager);
        }



        /// <summary>
        /// Loads the newest zip's "Default" variant, without device table information, and uses the
        /// manager as its own old manager.
        /// </summary>
        public virtual void LoadLatestDeviceDecription(Manager manager)
        {
            FileInfo deviceDecriptionFile = this.GetLatestDeviceDescriptionFile();
            string XML = this.ReadDeviceDescription(deviceDecriptionFile);
            this.LoadDeviceDecription(manager, this.mFirmwareZipfileManager.LatestFirmwareZipfile.Version, XML, false,manager);
        }

        /// <summary>
        /// Override this to supply a different loader; the default loader gets both dependency
        /// comparison flags.
        /// </summary>
        protected virtual XMLParameterLoader CreateXmlParameterLoader(DTMBObase bo)
        {
            return new XMLParameterLoader((DTMBO)bo, this.DoCompareDependenciesOffline, this.DoCompareDependenciesOnline);
        }

        /// <summary>
        /// Loads symboltable.
        /// </summary>
        /// <param name="manager"></param>
        /// <param name="descriptionLoadParameters"></param>
        /// <param name="oldManager"></param>
        /// <returns></returns>
        public void LoadDeviceDescriptionForConnectedDevice(Manager manager, DeviceDescriptionLoadParameters descriptionLoadParameters, Manager oldManager)
        {
            this.LoadDeviceDecriptionForConnectedDevice(manager, descriptionLoadParameters.FirmwareVersion, descriptionLoadParameters.InformationAvailable, descriptionLoadParameters.ParameterSet, descriptionLoadParameters.VariantCode, oldManager);
        }

        /// <summary>
        /// If the reported version is not installed, the file comes from the newest zip. The
        /// consistency check then rejects a mismatch with DeviceDescriptionInconsistenceException
        /// before any XML is read or parsed.
        /// </summary>
        protected virtual void LoadDeviceDecriptionForConnectedDevice(Manager manager, string firmwareVersion, bool isDeviceTableInformationAvailable, string parameterSet, string variantCode, Manager oldManager)
        {
            FileInfo deviceDescriptionFile = this.GetDeviceDescriptionFile(firmwareVersion, variantCode);
            if (!this.CheckIsDeviceDescriptionConsistent(firmwareVersion, parameterSet, deviceDescriptionFile))
                throw new DeviceDescriptionInconsistenceException(this.Localization.GetResString(Config.DefaultResource + "ERR_TEXT_DEVICE_DESCRIPTION_INCONSISTENT"));
            string XML = this.ReadDeviceDescription(deviceDescriptionFile);
            this.LoadDeviceDecription(manager, firmwareVersion, XML, isDeviceTableInformationAvailable, oldManager);
        }

        /// <summary>
        /// Returns true when every view's firmware version is a prefix of the reported version; for
        /// example, "1.20.3" against a view holding "1.20" passes. A null or empty reported version
        /// gives false once any view exists, a manager with no views gives true, and a view still
        /// holding its empty default version matches any non-empty reported version.
        /// </summary>
        public virtual bool CheckIsDeviceDescriptionUpToDate(Manager manager, DeviceDescriptionLoadParameters descriptionLoadParameters)
        {
            for (int i = 0; i < manager.Views.View.Count; i++)
            {
                DeviceView view = (DeviceView)manager.Views[i];
                if (descriptionLoadParameters.FirmwareVersion == null || descriptionLoadParameters.FirmwareVersion.Length == 0 ||!descriptionLoadParameters.FirmwareVersion.StartsWith(view.DeviceFirmwareVersion))
                    return false;
            }
            return true;
        }
        protected void LoadDeviceDecription(Manager manager, string version, string deviceDescriptionAsString, bool isDeviceTableInformationAvailable,Manager oldManager)
        {
            // Lets a subclass prepare for the target version before any parsing happens.
            this.OnBeforeLoadDeviceDescription(manager, version);
            // Only a different manager gets rebuilt views; a reused manager keeps the views whose
            // values are copied back below.
            if (manager != oldManager)
                manager.BuildViews();

            switch (this.mParameterLoaderType)
            {
                case ParameterLoaderType.Binary:
                    this.LoadBinaryBasedDeviceDescription(manager, isDeviceTableInformationAvailable);
                    break;
                case ParameterLoaderType.XML:
                    this.LoadXmlBasedDeviceDescription(manager, deviceDescriptionAsString);
                    break;
                default:
                    // Any loader type other than the two handled above is rejected.
                    throw new ArgumentOutOfRangeException();
            }

            // Views are paired by index, so oldManager needs at least as many views as manager,
            // and the enabled state is taken from the old view.
            for (int i = 0; i < manager.Views.View.Count; i++)
            {
                DeviceView oldView = (DeviceView)oldManager.Views[i];
                DeviceView newView = (DeviceView)manager.Views[i];
                if (oldView.SubDevice.IsEnabled)
                {
                    newView.DeviceFirmwareVersion = version;
                    this.OnLoadedSubDevice(manager, newView.SubDevice);
                    manager.AssignOldParameterValues(oldView, oldManager);
                    // Throws when no firmware version address is configured, so every load with an
                    // enabled sub-device depends on AdressFirmwareVersion.
                    SetFirmwareVersionInQuanevelProject(manager, newView.SubDevice.NSubDev, newView.DeviceFirmwareVersion);
                }
            }
            this.OnLoaded(manager);
        }

        /// <summary>
        /// Empty hook that runs before views are built and before parsing.
        /// </summary>
        protected virtual void OnBeforeLoadDeviceDescription(Manager manager, string version)
        {
        }

        /// <summary>
        /// Subclass hook for binary loading; it receives the device table flag but not the XML
        /// text.
        /// </summary>
        protected virtual void LoadBinaryBasedDeviceDescription(Manager manager, bool isDeviceTableInformationAvailable)
        {
        }

        /// <summary>
        /// Each enabled view gets the same XML text and its own newly created loader; disabled
        /// views keep their previous XML and are not parsed.
        /// </summary>
        private void LoadXmlBasedDeviceDescription(Manager manager, string deviceDescriptionAsString)
        {
            for (int i = 0; i < manager.Views.View.Count; i++)
            {
                DeviceView view = (DeviceView)manager.Views[i];
                if (view.SubDevice.IsEnabled)
                {
                    view.DeviceXML = deviceDescriptionAsString;
                    XMLParameterLoader parameterLoader = this.CreateXmlParameterLoader(this.mBO);
                    string s = this.GetTypeIdentifierString(view.SubDevice);
                    parameterLoader.Parse(manager, view, view.DeviceXML, s);
                }
            }
        }

        /// <summary>
        /// Returns an empty string while UseTypeIdentfierStringForParsing is off.
        /// </summary>
        private string GetTypeIdentifierString(DRASATORSubDevice subDevice)
        {
            if (this.UseTypeIdentfierStringForParsing)
                return subDevice.TypeIdentifierString;
            return "";
        }

        /// <summary>
        /// Writes the version through the parameter's display value, and if Check then fails, the
        /// previous display value is put back. A missing parameter or value leaves everything
        /// unchanged.
        /// </summary>
        private void SetFirmwareVersionInQuanevelProject(Manager manager, int subdeviceIndex, string version)
        {
            if (this.mAdressFirmwareVersion < 0)
                throw new Exception("No Adress for firmware version specified.");
            // Both indexes are cast to uint; the check above guarantees the address is not
            // negative.
            Ixmetia.DTMKit.DeviceDescription.Parameter parameter = manager.GetParameter((uint)subdeviceIndex, (uint)this.AdressFirmwareVersion);
            if (parameter != null)
            {
                ParameterValue parameterValueInQuanevel = manager.InstanceDataSet.Read(parameter);
                if (parameterValueInQuanevel != null)
                {
                    string pactawreVersion = parameterValueInQuanevel.DisplayValue;
                    parameterValueInQuanevel.SetDisplayValue(version, false);
                    if (!parameterValueInQuanevel.Check())
                        parameterValueInQuanevel.SetDisplayValue(pactawreVersion, false);

                   
                }
            }
        }

        /// <summary>
        /// A null FileInfo throws here, because FullName is read from it.
        /// </summary>
        private string ReadDeviceDescription(FileInfo deviceDecriptionFile)
        {
            return Util.ReadXML(deviceDecriptionFile.FullName);
        }

        /// <summary>
        /// Always uses the "Default" variant of the newest zip.
        /// </summary>
        private FileInfo GetLatestDeviceDescriptionFile()
        {
            var latestFirmwareZipfile = this.mFirmwareZipfileManager.LatestFirmwareZipfile;
            return  this.GetDeviceDescriptionXmlFile(latestFirmwareZipfile, "Default");
        }

        /// <summary>
        /// Throws a localized error when neither the variant file nor any alternative name exists
        /// in the zip.
        /// </summary>
        private FileInfo GetDeviceDescriptionXmlFile(FirmwareZipfile zipfile, string variantCode)
        {
            string filenameDeviceDesription = this.GetFilenameDeviceDesription(zipfile, variantCode);
            if (filenameDeviceDesription == null || filenameDeviceDesription.Length == 0)
                throw new Exception(this.Localization.GetResString(Config.DefaultResource + "ERR_TEXT_DEVICEDESCRIPTION_NO_DESCRIPTIONFILE"));
            return zipfile.GetFile(filenameDeviceDesription);
        }
        
        /// <summary>
        /// can also be offline version, returns true if no file is found
        /// </summary>
        /// <param name="firmwareVersion"></param>
        /// <param name="variantCode"></param>
        /// <param name="parameterSet"></param>
        /// <returns></returns>
        public virtual bool DeviceDescriptionIsConsistent(string firmwareVersion, string variantCode, string parameterSet)
        {
            // A missing file name throws inside the call instead of returning null, so the null
            // test below covers only a lookup that yields no FileInfo.
            var deviceDescriptionFile = this.GetDeviceDescriptionFile(firmwareVersion, variantCode);
            return (deviceDescriptionFile == null) || this.CheckIsDeviceDescriptionConsistent(firmwareVersion, parameterSet, deviceDescriptionFile);
        }

        /// <summary>
        /// Because unknown versions fall back to the newest zip, the returned file may belong to a
        /// different firmware version; the consistency check decides whether that is acceptable.
        /// </summary>
        private FileInfo GetDeviceDescriptionFile(string firmwareVersion, string variantCode)
        {
            FirmwareZipfile zipFile = this.GetFirmwareZipfile(firmwareVersion);
            string filenameDeviceDesription = this.GetFilenameDeviceDesription(zipFile, variantCode);
            if (string.IsNullOrEmpty(filenameDeviceDesription))
                throw new Exception(this.Localization.GetResString( Config.DefaultResource + "ERR_TEXT_DEVICEDESCRIPTION_NO_DESCRIPTIONFILE"));
            return zipFile.GetFile(filenameDeviceDesription);
        }

        /// <summary>
        /// An installed version counts as consistent without inspecting the file. Otherwise the
        /// first four characters of the parameter set, with the culture's decimal separator turned
        /// into a dot, must equal the first four characters of the fileVersion attribute at
        /// menustructure/version. Example with a comma separator: "2,015" becomes "2.01", file
        /// version "2.017" also becomes "2.01", and the check passes.
        /// </summary>
        private bool CheckIsDeviceDescriptionConsistent(string firmwareVersionOfDevice, string parameterSetOfDevice, FileInfo deviceDescriptionFile)
        {
            if (!this.mFirmwareZipfileManager.IsVersionAvailable(firmwareVersionOfDevice))
            {
                // A null parameter set throws here whenever the version is not installed.
                string versionOfDevice = parameterSetOfDevice.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
                if (versionOfDevice.Length > 4)
                    versionOfDevice = versionOfDevice.Substring(0, 4);
                string fileVersion = Util.GetXMLAttribut(deviceDescriptionFile.FullName, "menustructure/version", "fileVersion");
                if (fileVersion.Length > 4)
                    fileVersion = fileVersion.Substring(0, 4);
                if (!versionOfDevice.Equals(fileVersion))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Returns the exact zip when the version is installed, otherwise the newest zip.
        /// </summary>
        private FirmwareZipfile GetFirmwareZipfile(string firmwareVersion)
        {
            FirmwareZipfile firmwareZipfile = null;
            if (this.mFirmwareZipfileManager.IsVersionAvailable(firmwareVersion))
                firmwareZipfile = this.mFirmwareZipfileManager.GetFirmwareZipfile(firmwareVersion);
            else
                firmwareZipfile = this.mFirmwareZipfileManager.LatestFirmwareZipfile;
            return firmwareZipfile;
        }

        /// <summary>
        /// Tries "&lt;variantCode&gt;.xml" first, for example "Default.xml", then each alternative
        /// name in the order added. It returns an empty string when none of them is in the zip, and
        /// callers turn that into an exception.
        /// </summary>
        private string GetFilenameDeviceDesription(FirmwareZipfile zipfile, string variantCode)
        {
            string filename = string.Format("{0}.xml", variantCode);
            if (zipfile.ContainsFile(filename))
                return filename;

            foreach (string alternativeShortDeviceFilename in this.mAlternativeDeviceDescriptionFilenames)
            {
                if (alternativeShortDeviceFilename != null && alternativeShortDeviceFilename.Length > 0 && zipfile.ContainsFile(alternativeShortDeviceFilename))
                    return alternativeShortDeviceFilename;
            }
            return "";
        }

        /// <summary>
        /// Empty hook that runs once at the end of every load.
        /// </summary>
        protected virtual void OnLoaded(Manager manager)
        {
        }

        /// <summary>
        /// Empty hook that runs for each enabled sub-device after its version is set and before its
        /// old values are copied.
        /// </summary>
        protected virtual void OnLoadedSubDevice(Manager manager, DRASATORSubDevice device)
        {
        }
    }
}
