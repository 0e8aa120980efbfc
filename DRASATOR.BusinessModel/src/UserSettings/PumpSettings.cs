/*
 * Data contract classes for pump chart settings: PumpParameter describes one displayed parameter
 * of a device, and PumpSettingsForNumberOfPumps groups those parameters for a given pump count.
 * Both compare by value. Parameter lists are matched by membership, ignoring order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace DRASATOR.BusinessModel.UserSettings
{
    [DataContract(Namespace = "")]
    public class PumpParameter
    {
        [DataMember]
        public string Id { get; set; }

        [DataMember]
        public int DeviceAddress { get; set; }

        [DataMember]
        public bool IsVisible { get; set; }

        /// <summary>
        /// A null Index equals only another null Index under the lifted == used in Equals.
        /// </summary>
        [DataMember]
        public int? Index { get; set; }

        [DataMember]
        public double YScaleMin { get; set; }

        [DataMember]
        public double YScaleMax { get; set; }

        /// <summary>
        /// All six fields must match, and Id uses an ordinal, case-sensitive string comparison.
        /// </summary>
        protected bool Equals(PumpParameter other)
        {
            return string.Equals(Id, other.Id) && DeviceAddress == other.DeviceAddress && IsVisible == other.IsVisible && Index == other.Index && YScaleMin.Equals(other.YScaleMin) && YScaleMax.Equals(other.YScaleMax);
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
            // The exact type check means an instance of a derived class is never equal to a base
            // instance.
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((PumpParameter)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                var hashCode = (Id != null ? Id.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ DeviceAddress;
                hashCode = (hashCode * 397) ^ IsVisible.GetHashCode();
                // A null Index hashes to 71 rather than 0, so it differs from Index 0, whose hash
                // is 0.
                hashCode = (hashCode * 397) ^ (Index.HasValue ? Index.GetHashCode() : 71);
                hashCode = (hashCode * 397) ^ YScaleMin.GetHashCode();
                hashCode = (hashCode * 397) ^ YScaleMax.GetHashCode();
                return hashCode;
            }
        }
    }

    [DataContract(Namespace = "")]
    public class PumpSettingsForNumberOfPumps
    {
        [DataMember]
        public List<PumpParameter> PumpParameters { get; set; }

        [DataMember]
        public int NumberOfPumps { get; set; }

        /// <summary>
        /// Equal when both lists hold the same parameters in any order and the pump counts match.
        /// </summary>
        private bool Equals(PumpSettingsForNumberOfPumps other)
        {
            return ArePumpParametersEqual(PumpParameters, other.PumpParameters) && NumberOfPumps == other.NumberOfPumps;
        }

        /// <summary>
        /// Only membership is checked, so a list holding parameter A twice equals a list holding A
        /// once.
        /// </summary>
        private bool ArePumpParametersEqual(IEnumerable<PumpParameter> firstPumpParameters,
            IEnumerable<PumpParameter> secondPumpParameters)
        {
            // Parameter order does not matter: each parameter of either list is looked up anywhere
            // in the other list by value.
            return firstPumpParameters.All(pumpSetting => secondPumpParameters.Any(setting => setting.Equals(pumpSetting)))
                && secondPumpParameters.All(pumpSetting => firstPumpParameters.Any(setting => setting.Equals(pumpSetting)));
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
            if (obj.GetType() != GetType())
            {
                return false;
            }
            return Equals((PumpSettingsForNumberOfPumps)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                return ((PumpParameters != null ? PumpParameters.GetHashCode() : 0) * 397) ^ NumberOfPumps;
            }
        }
    }
}
