/*
 * Reads and writes the pump drive parts of a project file on top of the base persistence. When
 * loading, HMI sub-devices take their HMI type and device types id from their XML node, and a new
 * HMI type renames the first parameter view. The root flags isSensorEnabled and
 * isCommissioningDone are stored on the pump drive kernel. For Reel Modbus, software and binfile
 * versions are matched to sub-devices by subDeviceIndex. Reel device descriptions attach the
 * parameter, help and unit binaries and the firmware version to the enabled device view at each
 * Binary node's index. Saving writes the flags and per-sub-device values back as XML elements.
 */
using System;
using System.Collections.Specialized;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.TopologyScan;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.PumpDriveLib.Devices;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.XML;
using DeviceBinary = DRASATOR.IDTMLib.BinaryLoading.DeviceBinary;

namespace DRASATOR.PumpDriveLib.DTMHandler
{
    public class Persistence : DTMLib.Engine.Persistence
    {
        private bool _mDoOutstandingLoadActions;
        /// <summary>
        /// These element names are used both when writing and when reading the sub-device versions,
        /// so load and save stay matched.
        /// </summary>
        private const string SOFTWARE_VERSION = "SoftwareVersion";
        private const string BINFILE_VERSION = "BinfileVersion";

        public Persistence(DTMBObase bo) :
            base(bo)
        {
        }

        protected override void LoadSubDeviceSpecificToDeviceFamily(DRASATOR.DTMLib.Engine.Kernel kernel, XmlNode subDeviceNode, DRASATORSubDevice subDevice)
        {
            // Only HMI sub-devices carry these elements; sub-devices of other module types are
            // left unchanged.
            if (subDevice.ModuleType == ModuleType.HMI)
            {
                // When no value comes back, the null check skips the change, so the HMI type and
                // the views stay as they were.
                int? hmiTypeValue = Util.ElementToInt32(subDeviceNode, "HmiType");
                if (hmiTypeValue != null)
                {
                    subDevice.ChangeHmiDeviceType((HMIType)hmiTypeValue);
                    // This is called after ChangeHmiDeviceType, so the renamed view takes the
                    // sub-device's TypeName as it stands after the change.
                    UpdateParameterViews(subDevice, kernel);
                }

                int? devTypesId = Util.ElementToInt32(subDeviceNode, "DevicesTypesId");
                if (devTypesId != null)
                {
                    subDevice.SetDeviceTypesId((int)devTypesId);
                }
            }
        }

        /// <summary>
        /// Renames the first parameter view to the sub-device's TypeName and keeps every view in
        /// its order. The views are copied out in order, the collection is cleared, and they are
        /// re-added with only the first key replaced. For example, views A, B, C become TypeName,
        /// B, C. An empty collection stays empty.
        /// </summary>
        private void UpdateParameterViews(DRASATORSubDevice subDevice, DRASATOR.DTMLib.Engine.Kernel kernel)
        {
            Ixmetia.DTMKit.DeviceDescription.ParameterViews managerViews = kernel.DRASATORParameters.DRASATORManager.Views;
            // The copy must be taken before Clear; otherwise the entries to re-add would be lost.
            ListDictionary savedViews = SaveParameterViewOrder(managerViews);

            managerViews.View.Clear();

            int cnt = 0;

            foreach (var key in savedViews.Keys)
            {
                // Only the first entry gets the new key. cnt tracks the position because the keys
                // are walked in order, not by index.
                if (cnt == 0)
                {
                    managerViews.View.Add(subDevice.TypeName, savedViews[key]);
                }
                else
                {
                    managerViews.View.Add(key, savedViews[key]);
                }
                cnt++;
            }
        }

        /// <summary>
        /// ListDictionary keeps insertion order, so the copy preserves the view order of the source
        /// collection.
        /// </summary>
        private ListDictionary SaveParameterViewOrder(Ixmetia.DTMKit.DeviceDescription.ParameterViews managerViews)
        {
            ListDictionary tmpViews = new ListDictionary();
            foreach (var key in managerViews.View.Keys)
            {
                tmpViews.Add(key, managerViews.View[key]);
            }

            return tmpViews;
        }

        protected override DeviceContainer CreateDeviceContainer(DTMLib.Engine.Kernel kernel)
        {
           // Supplies the pump drive container type to the base class's loading code.
           return new PumpDriveLib.Devices.PumpDriveDeviceContainer(kernel);
        }

        protected override void LoadReelDeviceDescription(XmlDocument document)
        {
            // Each Binary element under the root carries a subDeviceIndex attribute that names the
            // device view receiving its files and version.
            XmlNodeList nodeList = document.SelectNodes("/drasator/Binary");
            if (nodeList.Count > 0)
            {
                foreach (XmlNode binaryNode in nodeList)
                {
                    int subDeviceIndex = Util.AttrToInt(binaryNode, "subDeviceIndex");

                    // The files are attached before the version. Both are skipped when the view at
                    // that index is not a DeviceView or its sub-device is disabled.
                    LoadDeviceBinary(binaryNode, subDeviceIndex);
                    LoadReelZipVersion(binaryNode, subDeviceIndex);
                }
            }
        }

        private void LoadDeviceBinary(XmlNode binaryNode, int subDeviceIndex)
        {
            // Nothing is loaded unless the configuration parameters are DRASATOR parameters.
            if (base.BO.Kernel.Configuration.Parameters is DRASATOR.DTMLib.Parameters parameters)
            {
                if (parameters.DRASATORManager.Views[subDeviceIndex] is DeviceView deviceView && deviceView.SubDevice.IsEnabled)
                {
                    // A missing binary is created from the sub-device's binfile and software
                    // versions. The direct cast throws for any sub-device that is not a
                    // PumpDriveSubDevice.
                    if (deviceView.Binary == null)
                    {
                        var subDevice = (PumpDriveSubDevice)deviceView.SubDevice;
                        deviceView.Binary = new DRASATOR.IDTMLib.BinaryLoading.DeviceBinary2(subDevice.BinfileVersion, subDevice.SoftwareVersion, true);
                    }
                    // An existing binary keeps its versions, but all three files are replaced from
                    // the node through GetBinary with the keys parameter, help and unit.
                    deviceView.Binary.ParameterFile = GetBinary(binaryNode, "parameter");
                    deviceView.Binary.HelpFile = GetBinary(binaryNode, "help");
                    deviceView.Binary.UnitFile = GetBinary(binaryNode, "unit");
                }
            }
        }

        private void LoadReelZipVersion(XmlNode binaryNode, int subDeviceIndex)
        {
            if (base.BO.Kernel.Configuration.Parameters is DRASATOR.DTMLib.Parameters parameters)
            {
                if (parameters.DRASATORManager.Views[subDeviceIndex] is DeviceView deviceView && deviceView.SubDevice.IsEnabled)
                {
                    // The Binary element's version attribute becomes the view's firmware version.
                    deviceView.DeviceFirmwareVersion = Util.Attr(binaryNode, "version");
                }
            }
        }

        protected override void OnLoadDeviceFamilySpecificInformation(XmlDocument doc)
        {
            try
            {
                // The flags are properties of the pump drive kernel, so a kernel of any other type
                // raises an error.
                if (base.BO.Kernel is PumpDriveLib.Engine.Kernel kernel)
                {
                    XmlNode sensorOn = doc.SelectSingleNode("/drasator/isSensorEnabled");
                    // Each flag is read from the value attribute of its root-level element.
                    kernel.IsSensorEnabled = Util.AttrToBool(sensorOn, "value");

                    XmlNode commDone = doc.SelectSingleNode("/drasator/isCommissioningDone");
                    kernel.IsCommissioningDone = Util.AttrToBool(commDone, "value");

                    // Version elements are read only for Reel Modbus devices; the called method
                    // checks the protocol.
                    LoadReelSubDeviceSpecificInformation(kernel, doc);
                }
                else
                {
                    throw new Exception("Error on casting DTMLib.Kernel as PumpDrive.Kernel");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        private void LoadReelSubDeviceSpecificInformation(PumpDriveLib.Engine.Kernel kernel, XmlDocument doc)
        {
            // For other protocols the save side writes no version elements, so nothing is read.
            if (kernel.DRASATORDeviceType.DeviceProtocol == DeviceProtocolType.ReelModbus)
            {
                XmlNodeList deviceContainers = doc.SelectNodes("/drasator/deviceContainers/deviceContainer");
                foreach (XmlNode deviceContainer in deviceContainers)
                {
                    XmlNodeList subDevices = deviceContainer.SelectNodes("subDevices/subDevice");
                    // A container without sub-device elements reports a project file loading
                    // error, and the loop goes on with the next container.
                    if (subDevices != null
                        && subDevices.Count > 0)
                    {
                        foreach (XmlNode subDevice in subDevices)
                        {
                            int subDeviceIndex = Util.AttrToInt(subDevice, "subDeviceIndex");
                            // All kernel containers are searched for the index. The first
                            // PumpDriveSubDevice found takes the versions, and an index with no
                            // match is ignored.
                            foreach (var container in kernel.DeviceContainers)
                            {
                                if (container.GetSubDeviceBySubDeviceIndex(subDeviceIndex) is PumpDriveSubDevice pumpDriveDevice)
                                {
                                    pumpDriveDevice.SoftwareVersion = LoadSoftwareVersion(subDevice);
                                    pumpDriveDevice.BinfileVersion = LoadBinfileVersion(subDevice);

                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        kernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.DTMLib.PumpDriveConfig.DefaultResource + "ERR_TEXT_LOADING_PROJECTFILE"));
                    }
                }
            }
        }

        private static string LoadSoftwareVersion(XmlNode subDeviceNode)
        {
            var softwareVersionNode = subDeviceNode.SelectSingleNode(SOFTWARE_VERSION);
            if (softwareVersionNode == null)
            {
                // A missing element gives a null version, which the save side treats as absent and
                // does not write.
                return null;
            }

            return softwareVersionNode.InnerText;
        }

        private long LoadBinfileVersion(XmlNode subDeviceNode)
        {
            var binfileVersionNode = subDeviceNode.SelectSingleNode(BINFILE_VERSION);
            // A missing element becomes 0, and Convert.ToInt64 throws on text that is not numeric.
            long binfileVersion = binfileVersionNode != null ? Convert.ToInt64(binfileVersionNode.InnerText) : 0;
            // Zero, whether from a missing element or a literal "0", is reported but still
            // returned, so loading continues. A missing element shows as '' in the message; text
            // "0" shows as '0'.
            if (binfileVersion == 0)
            {
                string errMsg = $"Invalid binfile version '{binfileVersionNode?.InnerText}' while loading the project detected!";
                BO.Kernel.OnError(errMsg);
            }

            return binfileVersion;
        }

        protected override void OnSaveDeviceFamilySpecificInformation(StringBuilder sb)
        {
            try
            {
                if (base.BO.Kernel is PumpDriveLib.Engine.Kernel kernel)
                {
                    // bool.ToString gives True or False, which is lowered to true or false for the
                    // attribute value.
                    sb.Append("<isSensorEnabled value=\"" + kernel.IsSensorEnabled.ToString().ToLower() + "\"/>");
                    sb.Append("<isCommissioningDone value=\"" + kernel.IsCommissioningDone.ToString().ToLower() + "\"/>");
                }
                else
                {
                    throw new Exception("Error on casting DTMLib.Kernel as PumpDrive.Kernel");
                }
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Appends child elements for one sub-device. Version elements are written only for Reel
        /// Modbus pump drive sub-devices, and HMI elements for any HMI sub-device.
        /// </summary>
        protected override void OnSaveSubDeviceSpecificInformation(StringBuilder sb, DRASATORSubDevice drasatorSubDevice)
        {
            var kernel = BO.Kernel as PumpDriveLib.Engine.Kernel;
            var subDevice = drasatorSubDevice as PumpDriveSubDevice;
            if (kernel != null
                && subDevice != null
                && kernel.DRASATORDeviceType.DeviceProtocol == DeviceProtocolType.ReelModbus)
            {
                // A null or empty software version and a binfile version of 0 or less are left
                // out. This matches the load side, which reads absent values as null and 0.
                if (!string.IsNullOrEmpty(subDevice.SoftwareVersion))
                {
                    sb.Append($"<{SOFTWARE_VERSION}>{subDevice.SoftwareVersion}</{SOFTWARE_VERSION}>");
                }

                if (subDevice.BinfileVersion > 0)
                {
                    sb.Append($"<{BINFILE_VERSION}>{subDevice.BinfileVersion}</{BINFILE_VERSION}>");
                }
            }

            // These are the elements LoadSubDeviceSpecificToDeviceFamily reads back; both enums
            // are written as their integer values.
            if (drasatorSubDevice.ModuleType == ModuleType.HMI)
            {
                sb.Append($"<{"HmiType"}>{(int)drasatorSubDevice.HmiType}</{"HmiType"}>");
                sb.Append($"<{"DevicesTypesId"}>{(int)drasatorSubDevice.DeviceTypesId}</{"DevicesTypesId"}>");
            }
        }
    }
}
