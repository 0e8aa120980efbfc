using Ixmetia.Common.Serialization;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Schema;

namespace DRASATOR.BusinessModel.UserSettings
{
    public class UserSettingsManager : IUserSettingsManager
    {
        private int mNumberOfConnectedDevices;
        private readonly string mFileFullNameToSaveUserSettings;

        private const string RelativePathToSchemaResourceFile =
            "DRASATOR.BusinessModel.UserSettings.Schema.UserSettingsSchema.xsd";

        public UserSettingsManager(string fileFullNameToSaveUserSettings)
        {
            // An empty path is rejected as well as null, both as ArgumentNullException.
            if (string.IsNullOrEmpty(fileFullNameToSaveUserSettings))
            {
                throw new ArgumentNullException(nameof(fileFullNameToSaveUserSettings));
            }

            mFileFullNameToSaveUserSettings = fileFullNameToSaveUserSettings;
        }

        public void LoadDeviceSettings(string fileFullNameToLoadUserSettings)
        {
            if (fileFullNameToLoadUserSettings == null)
            {
                throw new ArgumentNullException();
            }
            
            // Checked up front so a missing file surfaces as FileNotFoundException naming the
            // path.
            if (!File.Exists(fileFullNameToLoadUserSettings))
            {
                throw new FileNotFoundException($"The File {fileFullNameToLoadUserSettings} does not exist.");
            }

            UserDeviceSettings = Serializer.DeserializeWithDataContractSerializer<UserDeviceSettings>(fileFullNameToLoadUserSettings);
        }

        private void ValidateUserDeviceSetting(string fileFullNameToValidate)
        {
            var settingsSchemaSet = new XmlSchemaSet();
            settingsSchemaSet.Add(string.Empty, GetSchema(RelativePathToSchemaResourceFile));

            var xDoc = XDocument.Parse(File.ReadAllText(fileFullNameToValidate));

            // Any schema warning or error aborts validation with an exception instead of being
            // collected.
            xDoc.Validate(settingsSchemaSet, (o, e) =>
            {
                throw new XmlSchemaValidationException(e.Message);
            });
        }

        /// <summary>
        /// The resource content is copied into a string so the returned reader stays usable after
        /// the resource stream is disposed.
        /// </summary>
        private XmlTextReader GetSchema(string relativeResourceFile)
        {
            using (var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(relativeResourceFile))
            {
                using (var streamReader = new StreamReader(stream))
                {
                    return new XmlTextReader(new StringReader(streamReader.ReadToEnd()));
                }
            }
        }

        public void SaveDeviceSettings()
        {
            Serializer.SerializeWithDataContractSerializer(UserDeviceSettings, mFileFullNameToSaveUserSettings);
        }

        /// <summary>
        /// Remaps the bus addresses of the saved parameters for the current pump count. Addresses
        /// present in both the old and new sets keep their parameters; the rest are paired by
        /// position after removing the shared ones. Example: old {1,2,3}, new {2,5,7} leaves old
        /// {1,3} and new {5,7}, so parameters at 1 move to 5 and at 3 move to 7.
        /// </summary>
        public void SetDeviceAddresses(IEnumerable<int> deviceAddresses)
        {
            var newDeviceAddresses = deviceAddresses.ToList();

            // Must be set before CurrentPumpSettings is read below, because that property selects
            // the settings block by this count.
            mNumberOfConnectedDevices = newDeviceAddresses.Count;

            //Select the distinct device addresses from the parameter list
            var oldDeviceAddresses = new List<int>();

            // CurrentPumpSettings is null when the count is zero or no block matches, so there is
            // nothing to remap for an empty address list or an unknown pump count.
            if (CurrentPumpSettings == null)
            {
                return;
            }

            foreach (var rParam in CurrentPumpSettings.PumpParameters)
            {
                if (!oldDeviceAddresses.Contains(rParam.DeviceAddress))
                {
                    oldDeviceAddresses.Add(rParam.DeviceAddress);
                }
            }

            //Select the distinct old addresses everyone that is also contained in the new address list.
            //These addresses need no adjustment. The device and the corresponding parameters will just be activated
            var sameAddresses = new List<int>();
            foreach (var address in oldDeviceAddresses)
            {
                if (newDeviceAddresses.Contains(address))
                {
                    sameAddresses.Add(address);
                }
            }

            //Remove the same address from both sets
            foreach (var rAdd in sameAddresses)
            {
                // List.Remove drops only the first occurrence, so a duplicate in the new addresses
                // survives once and can shift the positional pairing below.
                oldDeviceAddresses.Remove(rAdd);
                newDeviceAddresses.Remove(rAdd);
            }

            //Search in a PumpParameter with an old device address and replace it with
            //the corresponding value in the new addresses
            foreach (var rParam in CurrentPumpSettings.PumpParameters)
            {
                if (oldDeviceAddresses.Contains(rParam.DeviceAddress))
                {
                    // Pairing is by index, so this throws if fewer unmatched new addresses remain
                    // than unmatched old ones.
                    rParam.DeviceAddress = newDeviceAddresses[oldDeviceAddresses.IndexOf(rParam.DeviceAddress)];
                }
            }
        }

        /// <summary>
        /// Returns null while no devices are set; otherwise the first settings block whose pump
        /// count equals the connected device count.
        /// </summary>
        public PumpSettingsForNumberOfPumps CurrentPumpSettings =>
            mNumberOfConnectedDevices != 0 ? UserDeviceSettings.ProcessValuesSettings.PumpSettings.FirstOrDefault(
                pumpSettings => pumpSettings.NumberOfPumps == mNumberOfConnectedDevices) : null;

        public UserDeviceSettings UserDeviceSettings { get; set; }
    }
}
