/*
 * Keeps each user's chosen display unit per dimension in the current user's registry, under the
 * DTM's own key below Software\DRASATOR\ServiceTool\UserUnits. UserVariableDimensions maps
 * dimension IDs to UserSelectionDimension objects, and the caller must fill it first, because
 * InitUserUnits and BuildUserUnitDependentParamList do nothing while it is empty. InitUserUnits
 * reads one saved unit ID per dimension and sets the matching unit as CurrentActiveUserUnit,
 * unless the "usedeviceunits" value is "1". BuildUserUnitDependentParamList attaches each number
 * parameter to the dimension with the same ID. WriteRegistryKeyValue stores values under the same
 * key.
 */
using System;
using System.Collections;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.DTMLib.Parameter
{
    /// <summary>
    /// Summary description for UnitManager.
    /// </summary>
    public class UnitManager
    {
        /// <summary>
        /// ReadRegistryKeyValue returns this when a value name is missing, so a missing value can
        /// be told apart from an empty one.
        /// </summary>
        private const string BAD_KEY_NAME = "BadKeyName";

        private string mDRASATORSection = "Software\\DRASATOR\\ServiceTool\\UserUnits";

        /// <summary>
        /// Only UseDeviceUnitsON changes this, and only to true.
        /// </summary>
        private bool mDeviceUnitsON;
        /// <summary>
        /// Keys are iterated as strings and values are cast to UserSelectionDimension, so entries
        /// of other types break the loops below.
        /// </summary>
        private Hashtable mUserVariableDimensions = new Hashtable();
        private string mDtmName = string.Empty;
        /// <summary>
        /// Built once in the constructor. Setting DtmName later does not change the registry path.
        /// </summary>
        private string mDtmUserUnitsRegKey = string.Empty;
        private bool mUnitParameterAvailable;
        public string RegKeyUseDeviceUnits
        {
            get
            {
                return "usedeviceunits";
            }
        }

        public string RegKeyUseDeviceUnitsOnValue
        {
            get
            {
                return "1";
            }
        }

        public string RegKeyUseDeviceUnitsOffValue
        {
            get
            {
                return "0";
            }
        }

		public Hashtable UserVariableDimensions
        {
            get
            {
                return this.mUserVariableDimensions;
            }
            set
            {
                this.mUserVariableDimensions = value;
            }
        }

        public bool DeviceUnitsON
        {
            get
            {
                return this.mDeviceUnitsON;
            }
            set
            {
                this.mDeviceUnitsON = value;
            }
        }

        public string DtmName
        {
            get
            {
                return this.mDtmName;
            }
            set
            {
                this.mDtmName = value;
            }
        }

        public bool UnitParameterAvailable
        {
            get
            {
                return this.mUnitParameterAvailable;
            }
            set
            {
                this.mUnitParameterAvailable = value;
            }
        }

		public UnitManager(string dtmName)
        {
            this.mDtmName = dtmName;
            // Example: dtmName "Pump" gives "Software\DRASATOR\ServiceTool\UserUnits\Pump". A null
            // name concatenates as empty and leaves a trailing backslash.
            this.mDtmUserUnitsRegKey = this.mDRASATORSection + "\\" + this.mDtmName;
        }

        /// <summary>
        /// getting the data from savedUnitNames
        /// </summary>
        public void InitUserUnits()
        {
            // With an empty table nothing is read and no registry key is created.
            if (this.UserVariableDimensions.Count > 0)
            {
                ICollection keys = this.UserVariableDimensions.Keys;

                if (this.DRASATORServicetoolRegistryKeyAvailable())
                {
                    // When device units are switched on, saved user units are ignored, and each
                    // dimension keeps the unit the base Dimension.GetActiveUnit returns.
                    if (!this.UseDeviceUnitsON())
                    {
                        foreach (string key in keys)
                        {
                            string unitKeyValue = this.ReadRegistryKeyValue(key);

                            // Skips values that are missing (BAD_KEY_NAME) or empty. Empty text
                            // also comes back when the key is missing or reading fails.
                            if ((String.Compare(unitKeyValue, BAD_KEY_NAME) != 0) && (unitKeyValue.Length > 0))
                            {
                                this.SetCurrentActiveUnit(key, unitKeyValue);
                            }
                        }
                    }
                }
                else
                {
                    // A freshly created key holds no values, so no units are applied on this call.
                    this.CreateDRASATORServicetoolRegistryKey();
                }
            }
        }

        /// <summary>
        /// checking wether device units should be shown
        /// </summary>
        /// <returns>true if device units should be shown</returns>
        private bool UseDeviceUnitsON()
        {
            // Only the exact text "1" counts as on. "0", a missing value (BAD_KEY_NAME) or
            // anything else gives false.
            if (String.Compare(this.ReadRegistryKeyValue(RegKeyUseDeviceUnits), RegKeyUseDeviceUnitsOnValue) == 0)
            {
                this.DeviceUnitsON = true;
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// build list of parameters dependent on userunits
        /// </summary>
        /// <param name="allParameters"></param>
        public void BuildUserUnitDependentParamList(ArrayList allParameters)
        {
            UserSelectionDimension userSelectionDimension;
            ParameterNumber parameterNumber;
            string dimensionId;
            ICollection keys;

            // A null or empty list is a no-op.
            if (allParameters != null && allParameters.Count > 0)
            {
                keys = this.UserVariableDimensions.Keys;

                if (keys.Count > 0)
                {
                    foreach (Ixmetia.DTMKit.DeviceDescription.Parameter parameter in allParameters)
                    {
                        parameterNumber = parameter as ParameterNumber;

                        if (parameterNumber != null)
                        {
                            if (parameterNumber.Dimension != null)
                            {
                                // Linear search over the dimension IDs that stops at the first
                                // match. For example, a parameter whose Dimension.ID is "flow" is
                                // added to the dependents of the entry stored under "flow".
                                foreach (string dimKey in keys)
                                {
                                    dimensionId = dimKey;

                                    if (String.Compare(dimensionId, parameterNumber.Dimension.ID) == 0)
                                    {
                                        // The table value must be a UserSelectionDimension,
                                        // otherwise the cast gives null and the Add call fails.
                                        userSelectionDimension = this.UserVariableDimensions[dimensionId] as UserSelectionDimension;
                                        userSelectionDimension.DependentUnitParameters.Add(parameterNumber);
                                        break;
                                    }

                                }
                            }
                        }

                    }
                }
            }
        }
        /// <summary>
        /// checking wether the user units key of this DTM exists in registry
        /// </summary>
        /// <returns>true if exists</returns>
        private bool DRASATORServicetoolRegistryKeyAvailable()
        {
            // Opened read-only, only to test that the key exists.
            if (Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this.mDtmUserUnitsRegKey) != null)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// create registry key
        /// </summary>
        /// <param name="keyName"></param>
        private void CreateRegistryKey(string keyName)
        {
            // Writes an empty string under keyName. The DTM key must already exist, because
            // OpenSubKey returns null when it does not.
            Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this.mDtmUserUnitsRegKey, true).SetValue(keyName, "");
        }
        /// <summary>
        /// create the user units key of this DTM in registry
        /// </summary>
        private void CreateDRASATORServicetoolRegistryKey()
        {
            // CreateSubKey also creates any missing parent keys and opens the key if it already
            // exists.
            Microsoft.Win32.Registry.CurrentUser.CreateSubKey(this.mDtmUserUnitsRegKey);
        }
        /// <summary>
        /// reading key and returning value
        /// </summary>
        /// <param name="keyName"></param>
        /// <returns>value of read key</returns>
        private string ReadRegistryKeyValue(string keyName)
        {
            // Returns the value as text, so a DWORD comes back as its decimal string. It returns
            // BAD_KEY_NAME when the value is missing, and empty text when the key is missing or
            // any exception occurs.
            Microsoft.Win32.RegistryKey key;
            string sKeyValue = string.Empty;

            try
            {
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this.mDtmUserUnitsRegKey);

                if (key != null)
                {
                    sKeyValue = key.GetValue(keyName, BAD_KEY_NAME).ToString();
                }
            }
            catch (Exception)
            {
            }

            return sKeyValue;
        }
        /// <summary>
        /// setting key and key-value in registry
        /// </summary>
        /// <param name="keyName"></param>
        /// <param name="keyValue"></param>
		public void WriteRegistryKeyValue(string keyName, string keyValue)
        {
            Microsoft.Win32.RegistryKey key;
            try
            {
                // Opens the key for writing and creates it if it is absent. Any exception is
                // swallowed, so a failed write goes unreported.
                key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(this.mDtmUserUnitsRegKey, true);

                if (key == null)
                {
                    key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(this.mDtmUserUnitsRegKey);
                }

                key.SetValue(keyName, keyValue);
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// search dimension and unit in dimension collection
        /// </summary>
        /// <param name="dimensionKey">the key of the variable: nValueFilterUnselection</param>
        /// <param name="unitKeyValue">unit id: 1_5_m3_h</param>
        private void SetCurrentActiveUnit(string dimensionKey, string unitKeyValue)
        {
            // Finds the dimension whose key equals dimensionKey, then scans its Units, whose keys
            // are Int32 and whose values must be UserSelectionUnit. Each unit whose ID matches
            // becomes active, so the last match wins, and with no match the active unit is left
            // unchanged.
            if (this.UserVariableDimensions.Keys.Count > 0)
            {
                ICollection keys = this.UserVariableDimensions.Keys;
                UserSelectionDimension dimension = null;
                UserSelectionUnit unit = null;

                foreach (string mainKey in keys)
                {
                    if (string.Compare(mainKey, dimensionKey) == 0)
                    {
                        dimension = this.UserVariableDimensions[mainKey] as UserSelectionDimension;

                        foreach (Int32 detailKey in dimension.Units.Keys)
                        {
                            unit = dimension.Units[detailKey] as UserSelectionUnit;

                            if (String.Compare(unit.ID, unitKeyValue) == 0)
                            {
                                dimension.CurrentActiveUserUnit = unit;
                            }
                        }
                    }
                }
            }
        }
    }
}
