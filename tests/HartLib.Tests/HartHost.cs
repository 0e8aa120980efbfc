/*
 * Supplies a HART DTM object for the HartLib tests. OnBeforeMakeKernel prepares the folders,
 * configuration manager, device information and DTM settings under the test directory, and
 * MakeKernel builds the HART kernel from them. MakeKernel reads mInformation, which only
 * OnBeforeMakeKernel assigns, so that hook has to run first.
 */
using System;
using System.IO;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.LevelControlLib.Configuration;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

namespace HartLib.Tests
{
    /// <summary>
    /// A HART DTM with the HART parameters and kernel of DRASATOR.HartLib; its settings point at the test folder
    /// instead of an installed DTM.
    /// </summary>
    internal class HartHost : DRASATOR.LevelControlLib.DTMBO
    {
        /// <summary>
        /// Static, so it is read from the test context when the class is first used.
        /// </summary>
        static readonly string Folder = NUnit.Framework.TestContext.CurrentContext.TestDirectory;
        DTMInformation mInformation;

        protected override void OnBeforeMakeKernel()
        {
            // The DTM file settings build their temporary folders under TEMP, as on Windows.
            if (Environment.GetEnvironmentVariable("TEMP") == null)
                Environment.SetEnvironmentVariable("TEMP", Path.GetTempPath());
            // Creates the Data/Firmware folder under the test directory before the settings are
            // built; CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(Path.Combine(Folder, "Data", "Firmware"));
            mConfigurationManager = new ConfigurationManager(false);
            mInformation = new DTMInformation { DtmDeviceTypes = new[] { new DTMDeviceType() } };
            var device = new DRASATORDevice(DeviceFamily.LevelControl, new[]
            {
                new DRASATORSubDevice("Hart", "Hart", DeviceTypesId.LevelControlDrive, new DeviceAddress(0), 0, null, true)
            });
            // The DTM file, the work folder and the file settings with Functions.xml all point at
            // the test directory.
            mDtmSettings = new DtmSettings(new DRASATOR.DTMLib.Configuration.SerialDriverSettings(), new DRASATOR.DTMLib.Firmware.DTMFirmwareStandard(0, false, false),
                new Ixmetia.DTMKit.Configuration.ParameterSettings(), device, mInformation, new FileInfo(Path.Combine(Folder, "dtm.xml")), "HART", Folder,
                new DtmFileSettings(Folder, "", "HartPositioner", "Functions.xml"), false);
        }

        protected override Kernel MakeKernel()
        {
            var config = new KernelConfiguration
            {
                DeviceType = mInformation.DtmDeviceTypes[0],
                Parameters = new DRASATOR.HartLib.Parameter.Parameters(this)
            };
            return new DRASATOR.HartLib.Engine.Kernel(this, config, mInformation, Settings.DRASATORDevice, false, new DRASATOR.DTMLib.Login.UserRights(false));
        }

        protected override Guid MyGuid() => Guid.Empty;
    }
}
