using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace DRASATOR.BusinessModel.UserSettings
{
    /// <summary>
    /// Represents the user settings for device process values graphics and table view
    /// </summary>
    [DataContract(Namespace = "")]
    public class ProcessValuesSettings
    {
        /// <summary>
        /// Holds one entry for each number of pumps, each with its own parameter display settings.
        /// </summary>
        [DataMember]
        public List<PumpSettingsForNumberOfPumps> PumpSettings { get; set; }

        /// <summary>
        /// The scale of the process values table to display.
        /// </summary>
        [DataMember]
        public int TimeScaleDiffInSeconds { get; set; }

        /// <summary>
        /// Two settings differ if either the pump settings or the time scale differ.
        /// </summary>
        protected bool Equals(ProcessValuesSettings other)
        {
            return ArePumpSettingsEqual(PumpSettings, other.PumpSettings) && TimeScaleDiffInSeconds.Equals(other.TimeScaleDiffInSeconds);
        }

        private bool ArePumpSettingsEqual(IEnumerable<PumpSettingsForNumberOfPumps> firstPumpSettings,
            IEnumerable<PumpSettingsForNumberOfPumps> secondPumpSettings)
        {
            // List order does not matter: each entry of either list is looked up anywhere in the
            // other list by value.
            return firstPumpSettings.All(pumpSetting => secondPumpSettings.Any(setting => setting.Equals(pumpSetting)))
                && secondPumpSettings.All(setting => firstPumpSettings.Any(pumpSetting => pumpSetting.Equals(setting)));
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }
            if (ReferenceEquals(this, obj))
            {
                return true;
            }
            // The types must match exactly, so a derived instance never equals an instance of this
            // class.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((ProcessValuesSettings)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((PumpSettings != null ? PumpSettings.GetHashCode() : 0) * 397) ^ TimeScaleDiffInSeconds.GetHashCode();
            }
        }
    }
}
