using System;
using DRASATOR.DTMLib.DeviceTypes;
using WIBUKEYLib;
using Ixmetia.DTMKit.Trace;

namespace DRASATOR.DTMLib.Login
{
    using Microsoft.Win32;

    using Ixmetia.IDTMKitRemote;

    public class UserRights : IUserRights
    {
        #region Masks

        /// <summary>
        /// These are the diffenrent masks hidden under the 
        /// value that is saved in the wibu box
        /// </summary>
        private enum FlagMasks
        {
            ServiceLevelMask = 2,
            FactoryLevelMask = 4,
            DeveloperLevelMask = 8,
            FirmwareDownloadMask = 64,
            FirmwareFileSelectionMask = 128,
            ChangeDeviceTypeMask = 256,
            UseBetaversionMask = 512,
            LevelControlMask = 262144,
            PumpDriveMask = 524288,
            MasterKeyMask = 3145728
        }

        private const int DRASATORFirmCode = 3588;

        #endregion

        /// <summary>
        /// Indicates whether the dtm has a beta version
        /// </summary>
        private bool mDtmHasBetaVersion;
      
        /// <summary>
        /// the used wibukeyclass
        /// </summary>
        private WibukeyClass mWibuKeyClass;

        public UserRights(bool dtmHasBetaVersion)
        {
            mDtmHasBetaVersion = dtmHasBetaVersion;
            // The bypass date is read once here, so later registry changes are not seen by this
            // instance.
            mByPassDate = ReadBypassDateFromRegistry();
        }

        #region IUserRights methods

        /// <summary>
        /// Gets serice level permission
        /// function is virtual for testing
        /// </summary>
        /// <returns></returns>            
        public virtual bool ServiceLevel(DeviceFamily deviceFamily) 
        {
            return IsChecked(FlagMasks.ServiceLevelMask, deviceFamily);  
        }

        /// <summary>
        /// Gets factory level permission
        /// function is virtual for testing 
        /// </summary>
        /// <returns></returns>
        public virtual bool FactoryLevel(DeviceFamily deviceFamily) 
        {
            return IsChecked(FlagMasks.FactoryLevelMask, deviceFamily);   
        }

        /// <summary>
        /// Gets user is to check the version is for betaversion
        /// function is virtual for testing 
        /// </summary>
        public virtual bool CheckBetaVersion(DeviceFamily deviceFamily)
        {
            return IsChecked(FlagMasks.UseBetaversionMask, deviceFamily);
        }

        /// <summary>
        /// Gets developer level permission
        /// function is virtual for testing 
        /// </summary>
        /// <returns></returns>        
        public virtual bool DeveloperLevel(DeviceFamily deviceFamily)
        {
            return IsChecked(FlagMasks.DeveloperLevelMask, deviceFamily);
        }

        /// <summary>
        /// Gets firmware download permission
        /// </summary>
        /// <returns></returns>
        public bool FirmwareDownload(DeviceFamily deviceFamily)
        {
            return IsChecked(FlagMasks.FirmwareDownloadMask, deviceFamily);   
        }

        /// <summary>
        /// Gets firmware selecteion permission
        /// </summary>
        /// <returns></returns>
        public bool FirmwareFileSelection(DeviceFamily deviceFamily)
        {
            return IsChecked(FlagMasks.FirmwareFileSelectionMask, deviceFamily);  
        }

        /// <summary>
        /// Gets device type change permission
        /// </summary>
        /// <returns></returns>
        public bool ChangeDeviceType(DeviceFamily deviceFamily)
        {
            return IsChecked(FlagMasks.ChangeDeviceTypeMask, deviceFamily);   
        }

        private DateTime mByPassDate = DateTime.MinValue;

        /// <summary>
        /// Gets the used serialnumber
        /// </summary>
        /// <returns></returns>
        public string GetSerialNumber()
        {
            if (WibuKey != null)
            {
                WibuKey.DialogOptions = 0;
                WibuKey.WkBoxSimUsed = false;

                // Scanning for first used usb ins box
                WibuKey.UsedSubsystem.MoveFirst();
                while (!WibuKey.UsedSubsystem.EOF)
                {
                    WibuKey.UsedWibuBox.MoveFirst();
                    while (!WibuKey.UsedWibuBox.EOF)
                    {
                        // The first box with a non-empty serial text wins, searching subsystem by
                        // subsystem.
                        if (!string.IsNullOrEmpty(WibuKey.UsedWibuBox.SerialText))
                        {
                            return WibuKey.UsedWibuBox.SerialText;
                        }
                        WibuKey.UsedWibuBox.MoveNext();
                    }
                    WibuKey.UsedSubsystem.MoveNext(); 
                }  
            }
            // no dtm key so send no serialnumber
            return "";
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Gets the Wibukey instance.
        /// Tries to get a new instance, if not exception thrown.  
        /// </summary>
        /// <returns></returns>
        private WibukeyClass WibuKey
        {
            get
            {
                try
                {
                    // The instance is created once and reused. If construction throws, null is
                    // returned and the next access tries again.
                    if (mWibuKeyClass == null)
                    {
                        mWibuKeyClass = new WibukeyClass();    
                    }
                }
                catch
                {
                    mWibuKeyClass = null;
                }
                return mWibuKeyClass;
            }
        }

        /// <summary>
        /// Check the wibukey if the used rights are valid for the current user
        /// </summary>
        /// <param name="mask"></param>
        /// <returns></returns>
        protected virtual bool IsChecked(int mask, DeviceFamily deviceFamily)
        {
            // The dongle check is skipped only when this dtm has a beta version and the registry
            // date equals today's date. Both conditions must hold.
            if (mDtmHasBetaVersion && IsWibukeyBypassActivated(mByPassDate, DateTime.Today))
            {
                return true;
            }

            if (WibuKey != null)
            {
                // Firm code and expiration checking are set on every call, before CheckBox runs
                // against the user code.
                WibuKey.FirmCode = DRASATORFirmCode;
                // Expiration date checking
                WibuKey.ExpirationDateCheckMode = true;

                int family = 0;
                switch (deviceFamily)
                {
                    case DeviceFamily.PumpDrive:
                        family = (int)FlagMasks.PumpDriveMask;
                        break;
                    case DeviceFamily.LevelControl:
                        family = (int)FlagMasks.LevelControlMask;
                        break;
                    // Other families add no family bit, so only the right and master key bits are
                    // checked.
                    default:
                        break;
                }

                // The user code ORs the right's bit, the two master key bits (3145728 = 1048576 +
                // 2097152) and the family bit. For example, service level on PumpDrive gives 2 |
                // 3145728 | 524288 = 3670018.
                WibuKey.UserCode = mask | (int)FlagMasks.MasterKeyMask | family;
                WibuKey.CheckBox();
                
                // Only error code zero counts as the right being granted.
                return WibuKey.LastErrorCode == 0;
            }

            // With no dongle instance, every right is denied unless the bypass applied.
            return false;
        }

        private bool IsChecked(FlagMasks mask, DeviceFamily deviceFamily)
        {
            return IsChecked((int) mask, deviceFamily);
        }

        private bool IsWibukeyBypassActivated(DateTime byPassDate, DateTime today)
        {
            // This is an exact DateTime comparison, so a stored date that includes a time of day
            // never matches. A bypass also stops matching once the clock passes midnight.
            if (byPassDate == today)
            {
                return true;
            }

            return false;
        }
        /// <summary>
        /// Read date when the wibukey dongle check should be disabled
        /// </summary>
        private DateTime ReadBypassDateFromRegistry()
        {
            RegistryKey key = Registry.CurrentUser.OpenSubKey("Software\\QuaneVel");

            if (key != null)
            {
                string byPassDate = key.GetValue("QuanevelDate", "").ToString();

                if (byPassDate.Length > 0)
                {
                    try
                    {
                        // Parsing uses the current culture, so the same string can give different
                        // dates on different machines.
                        return DateTime.Parse(byPassDate);
                    }
                    catch (Exception ex)
                    {

                        KitLogger.GetErrorLogger().Error(string.Empty, ex);
                    }
                }
            }

            // MinValue is returned when the key or value is missing, empty or unparsable, and it
            // never equals today, so no bypass applies.
            return DateTime.MinValue;
        }

        public AccessRights GetDrasatorAccessLevel(DeviceFamily deviceFamily)
        {
            // Levels are tested from highest to lowest, so a key holding several levels reports
            // the highest. Each test is a separate dongle check.
            if (DeveloperLevel(deviceFamily))
            {
                return AccessRights.Developer;
            }
            else if (FactoryLevel(deviceFamily))
            {
                return AccessRights.Factory;
            }
            else if (ServiceLevel(deviceFamily))
            {
                return AccessRights.Service;
            }

            return AccessRights.User;
        }

        #endregion
    }
}
