/*
 * Adapts the shared device description manager to the LevelControl family, which loads its
 * parameters from XML. The constructor sets up firmware zip handling, the dependency comparison
 * flags, the alternative description file names and the firmware version address. Before each
 * load, the level-control Manager gets a device config loader for the requested version. After
 * each load, OnLoaded changes some parameters: message-settings function inputs are kept out of
 * up/download, login function parameters are made non-printable, and number parameters with an
 * absTime or timeSpan dimension get seconds-to-text converters. The timeSpan parameters also get a
 * blank unit.
 */
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Firmware;
using DRASATOR.DTMLib.Loader;
using DRASATOR.DTMLib.Parameter;

namespace DRASATOR.LevelControlLib.Parameter
{
    /// <summary>
    /// Pump control device description manager. It loads parameters from XML, and changes some
    /// parameters after every load.
    /// </summary>
    public class DeviceDescriptionManager
        :
            DRASATOR.DTMLib.Parameter.DeviceDescriptionManager
    {
        /// <summary>
        /// Passes the base the firmware path, the unpacked firmware directory, the LevelControl
        /// family and the XML loader type, all taken from the BO settings.
        /// </summary>
        public DeviceDescriptionManager(DTMBO bo):
            base(bo,
                        bo.Settings.FirmwarePath.FullName,
                        bo.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName,
                        DeviceFamily.LevelControl,
                        ParameterLoaderType.XML)
        {
            // Stores the zip manager built by the overridable factory below, passing false for
            // isPumpDriveReel and the configured zip file prefix.
            mFirmwareZipfileManager = CreateFirmwareZipfileManager(
                bo.Settings.FirmwarePath.FullName, 
                bo.Settings.DtmFileSettings.UnpackedFirmwareDirectory.FullName,
                DeviceFamily.LevelControl, 
                false,
                bo.Settings.FirmwareZipfilePrefix);

            // Both dependency comparison switches are copied from the parameter settings, so they
            // are fixed for the lifetime of this instance.
            this.DoCompareDependenciesOffline = bo.Settings.ParameterSettings.DoCompareDependenciesOffline;
            this.DoCompareDependenciesOnline = bo.Settings.ParameterSettings.DoCompareDependenciesOnline;

            // Registers two file names, the main one and its alias, and passes only each file's
            // Name without its directory.
            this.AddAlternativeDeviceDescriptionFilename(bo.Settings.DtmFileSettings.XMLDeviceDescriptionFile.Name);
            this.AddAlternativeDeviceDescriptionFilename(bo.Settings.DtmFileSettings.XMLDeviceDescriptionFileAlias.Name);
            this.AdressFirmwareVersion = 65562;      // for '0x0001001a' (=65562) also '0x01001a00' is possible because of bus-independency.

            // Turns off parsing by the type identifier string for this family.
            this.UseTypeIdentfierStringForParsing = false;
        }

        /// <summary>
        /// Gets overwritten when deviceFamily is PumpDriveReel (decentralized pumpstations) to
        /// get the right evaluation of the fewUpdFiles.
        /// </summary>
        protected override FirmwareZipfileManager CreateFirmwareZipfileManager(
            string firmwareDirectory, 
            string unzipDirectory, 
            DeviceFamily deviceFamily,
            bool isPumpDriveReel,
            string firmwareZipfilePrefix)
        {
            // Passes every argument through unchanged, so the isPumpDriveReel value given by the
            // caller decides how the zip files are evaluated.
            return new FirmwareZipfileManager(firmwareDirectory, unzipDirectory,deviceFamily, isPumpDriveReel,firmwareZipfilePrefix);
        }

        /// <summary>
        /// Casts to this namespace's Manager, which throws InvalidCastException for any other
        /// manager type. InitDeviceConfigLoader runs before the base hook and throws
        /// ArgumentException for a null or empty version.
        /// </summary>
        protected override void OnBeforeLoadDeviceDescription(DTMLib.Parameter.Manager manager, string version)
        {
            ((Manager)manager).InitDeviceConfigLoader(version);
            base.OnBeforeLoadDeviceDescription(manager, version);
        }

        /// <summary>
        /// Runs the post-load adjustments in sequence and does not call base.OnLoaded. Registering
        /// the time converters and blanking the timeSpan unit both act on the same timeSpan number
        /// parameters.
        /// </summary>
        protected override void OnLoaded(DTMLib.Parameter.Manager manager)
        {
            AvoidDownloadOfMessageSettingsFunctionChildParameters(manager);
            DisablePrintingParametersHmiFunctionLogin(manager);
            DisablePrintingParametersHmiFunctionLogInDevelop(manager);
            RegisterAbsTimeConvertMethodForSpecialParameters(manager);
            HideUnitForTimeSpanParameter(manager);
        }

        /// <summary>
        /// Not used, because the type DRASATOR.DTMLib.Parameter.Manager is wrong in the PumpControl-specific implementation of DeviceDescriptionManager.OnAfterLoadDeviceDescription(Ixmetia.DTMKit.DeviceDescription.Manager manager)
        /// </summary>
        /// <param name="manager"></param>
        protected void OnLoaded(Ixmetia.DTMKit.DeviceDescription.Manager manager)
        {
            // Runs the same five adjustments in the same order as the override above, for a
            // manager of the DTMKit base type.
            AvoidDownloadOfMessageSettingsFunctionChildParameters(manager);
            DisablePrintingParametersHmiFunctionLogin(manager);
            DisablePrintingParametersHmiFunctionLogInDevelop(manager);
            RegisterAbsTimeConvertMethodForSpecialParameters(manager);
            HideUnitForTimeSpanParameter(manager);
        }

        /// <summary>
        /// Only non-function ParameterNumber instances with a Dimension are touched. An absTime
        /// dimension gets the hh:mm:ss converters and a timeSpan dimension gets the hours:minutes
        /// converters. Handlers are added with +=, so each run over the same manager adds another
        /// subscription.
        /// </summary>
        private void RegisterAbsTimeConvertMethodForSpecialParameters(Ixmetia.DTMKit.DeviceDescription.Manager manager)
        {
            foreach (Ixmetia.DTMKit.DeviceDescription.Parameter param in manager.Parameters)
            {
                if (param.IsFunctionParam)
                    continue;

                Ixmetia.DTMKit.DeviceDescription.ParameterNumber paramNum = param as Ixmetia.DTMKit.DeviceDescription.ParameterNumber;
                if (paramNum != null && paramNum.Dimension != null)
                {
                    if (paramNum.Dimension.ID == "absTime")
                    {
                        paramNum.ConvertFromString += new Ixmetia.DTMKit.DeviceDescription.Parameter.OnConvertFromString(OnConvertFromStringAbsTime);
                        paramNum.ConvertToString += new Ixmetia.DTMKit.DeviceDescription.Parameter.OnConvertToString(OnConvertToStringAbsTime);
                    }

                    if (paramNum.Dimension.ID == "timeSpan")
                    {
                        paramNum.ConvertFromString += new Ixmetia.DTMKit.DeviceDescription.Parameter.OnConvertFromString(OnConvertFromStringTimeSpan);
                        paramNum.ConvertToString += new Ixmetia.DTMKit.DeviceDescription.Parameter.OnConvertToString(OnConvertToStringTimeSpan);
                    }
                }
            }
        }

        /// <summary>
        /// This adapter and the next one drop the data set and unit arguments, and pass only the
        /// flag that picks the absTime or timeSpan format.
        /// </summary>
        private object OnConvertFromStringAbsTime(string value, Ixmetia.DTMKit.DeviceDescription.ParameterDataSet dataSet, Ixmetia.DTMKit.DeviceDescription.Unit unit)
        {
            return ConvertFromStringTime(value, true);
        }

        private object OnConvertFromStringTimeSpan(string value, Ixmetia.DTMKit.DeviceDescription.ParameterDataSet ds, Ixmetia.DTMKit.DeviceDescription.Unit unit)
        {
            return ConvertFromStringTime(value, false);
        }

        /// <summary>
        /// Like the adapters above, these two keep only the value and pass the format flag to
        /// ConvertToStringTime.
        /// </summary>
        private string OnConvertToStringAbsTime(object o, Ixmetia.DTMKit.DeviceDescription.ParameterDataSet dataSet, Ixmetia.DTMKit.DeviceDescription.Unit unit)
        {
            return ConvertToStringTime(o, true);
        }

        private string OnConvertToStringTimeSpan(object val, Ixmetia.DTMKit.DeviceDescription.ParameterDataSet ds, Ixmetia.DTMKit.DeviceDescription.Unit unit)
        {
            return ConvertToStringTime(val, false);
        }

        /// <summary>
        /// Reads the value as whole seconds. absTime gives "hh:mm:ss" from the hour part, so whole
        /// days are dropped: 3725 gives "01:02:05" and 90000 (25 h) gives "01:00:00". timeSpan
        /// gives "hhhhhh:mm" from the floored total hours and drops seconds: 3725 gives
        /// "000001:02".
        /// </summary>
        private string ConvertToStringTime(object val, bool absTimeFormat)
        {
            // Convert.ToInt32 throws when the value can't be converted to an int.
            int sec = System.Convert.ToInt32(val);
            System.TimeSpan ts = new System.TimeSpan(0, 0, sec);
            string timeString = string.Empty;
            string hString = string.Empty;
            string mString = ts.Minutes.ToString();
            mString = mString.PadLeft(2, '0');
            if (absTimeFormat)
            {
                hString = ts.Hours.ToString();
                string sString = ts.Seconds.ToString();
                hString = hString.PadLeft(2, '0');
                sString = sString.PadLeft(2, '0');
                timeString = hString + ":" + mString + ":" + sString;
            }
            else
            {
                // Uses TotalHours rather than Hours, so spans over a day keep counting hours, and
                // pads to six digits: 90000 s gives "000025".
                hString = System.Convert.ToString(System.Math.Floor(ts.TotalHours));
                hString = hString.PadLeft(6, '0');
                timeString = hString + ":" + mString;
            }
            return timeString;
        }

        /// <summary>
        /// Parses text back to seconds: absTime "12:30:15" gives 12*3600 + 30*60 + 15 = 45015, and
        /// timeSpan "000001:02" gives 3600 + 120 = 3720. In timeSpan mode any third part is
        /// ignored. Too few parts throw IndexOutOfRangeException, and non-numeric parts throw
        /// FormatException.
        /// </summary>
        private object ConvertFromStringTime(string value, bool absTimeFormat)
        {
            int sec = 0;
            string[] strSplit = value.Split(':');
            if (strSplit != null)
            {
                if (strSplit.Length != 0)
                {
                    int h = System.Convert.ToInt32(strSplit[0]);
                    int m = System.Convert.ToInt32(strSplit[1]);
                    if (absTimeFormat)
                    {
                        sec = System.Convert.ToInt32(strSplit[2]);
                    }
                    return (h * 3600) + (m * 60) + sec;
                }
            }

            // Reports the failed conversion through the kernel with the "absTime" argument and
            // returns null instead of a number.
            mBO.Kernel.OnError(Ixmetia.DTMKit.Localisation.Manager.GetResString(DRASATOR.LevelControlLib.Config.DefaultResource + "ERR_TEXT_SPECIAL_CONVERT_FAILED", new object[] { "absTime" }));

            return null;
        }

        /// <summary>
        /// Finds the LogInDevelop function. If it is absent, nothing changes. Otherwise the
        /// function and every input parameter of every stage are made non-printable.
        /// </summary>
        private void DisablePrintingParametersHmiFunctionLogInDevelop(Ixmetia.DTMKit.DeviceDescription.Manager manager)
        {
            Ixmetia.DTMKit.DeviceDescription.Parameter funcParam = ((Manager)manager).GetParameter(DRASATOR.DTMLib.StandardRegisters.LogInDevelop);
            if (funcParam != null)
            {
                funcParam.Printable = false;
                if (funcParam.FunctionStages.Count > 0)
                {
                    foreach (Ixmetia.DTMKit.DeviceDescription.FunctionStage funcStage in funcParam.FunctionStages)
                    {
                        foreach (Ixmetia.DTMKit.DeviceDescription.Parameter funcInputParam in funcStage.FunctionInputParameters)
                        {
                            funcInputParam.Printable = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Works like the LogInDevelop case but for the CODE register, and also clears HasToBeSaved
        /// on the stage input parameters. The function parameter itself keeps its HasToBeSaved
        /// value.
        /// </summary>
        private void DisablePrintingParametersHmiFunctionLogin(Ixmetia.DTMKit.DeviceDescription.Manager manager)
        {
            Ixmetia.DTMKit.DeviceDescription.Parameter funcParam = ((Manager)manager).GetParameter((uint)StandardRegisters.CODE);
            if (funcParam != null)
            {
                funcParam.Printable = false;
                if (funcParam.FunctionStages.Count > 0)
                {
                    foreach (Ixmetia.DTMKit.DeviceDescription.FunctionStage funcStage in funcParam.FunctionStages)
                    {
                        foreach (Ixmetia.DTMKit.DeviceDescription.Parameter funcInputParam in funcStage.FunctionInputParameters)
                        {
                            funcInputParam.HasToBeSaved = false;
                            funcInputParam.Printable = false;
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Only non-function number parameters with a timeSpan dimension are changed. Their unit is
        /// replaced with a label built from empty strings using this manager's Localization.
        /// </summary>
        private void HideUnitForTimeSpanParameter(Ixmetia.DTMKit.DeviceDescription.Manager manager)
        {
            foreach (Ixmetia.DTMKit.DeviceDescription.Parameter param in manager.Parameters)
            {
                if (param.IsFunctionParam)
                    continue;

                Ixmetia.DTMKit.DeviceDescription.ParameterNumber paramNum = param as Ixmetia.DTMKit.DeviceDescription.ParameterNumber;
                if (paramNum != null && paramNum.Dimension != null && paramNum.Dimension.ID == "timeSpan")
                {
                    paramNum.SetUnit(new Ixmetia.Common.Localization.Label(this.Localization, string.Empty, string.Empty));
                }
            }
        }

        /// <summary>
        /// For the MessageSettings function, every input of every stage is excluded from
        /// up/download and flagged as a message-settings parameter. The function itself is left as
        /// it is, and nothing happens if the function is missing.
        /// </summary>
        private void AvoidDownloadOfMessageSettingsFunctionChildParameters(Ixmetia.DTMKit.DeviceDescription.Manager manager)
        {
            Ixmetia.DTMKit.DeviceDescription.Parameter funcParam = ((Manager)manager).GetParameter(StandardRegisters.MessageSettings);
            if (funcParam != null)
            {
                if (funcParam.FunctionStages.Count > 0)
                {
                    foreach (Ixmetia.DTMKit.DeviceDescription.FunctionStage funcStage in funcParam.FunctionStages)
                    {
                        foreach (Ixmetia.DTMKit.DeviceDescription.Parameter funcInputParam in funcStage.FunctionInputParameters)
                        {
                            funcInputParam.ExcludeUpDownload = true;
                            funcInputParam.IsMessageSettingsFunctionParameter = true;
                        }
                    }
                }
            }
        }
    }
}
