/*
 * Loads device user settings from a given file and saves them without a path argument. It takes
 * the device addresses and exposes the current pump settings and a settable UserDeviceSettings
 * object.
 */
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
    public interface IUserSettingsManager
    {
        void LoadDeviceSettings(string fileFullNameToLoadUserSettings);
        void SaveDeviceSettings();
        void SetDeviceAddresses(IEnumerable<int> deviceAddresses);
        PumpSettingsForNumberOfPumps CurrentPumpSettings { get; }
        UserDeviceSettings UserDeviceSettings { get; set; }
    }
}
