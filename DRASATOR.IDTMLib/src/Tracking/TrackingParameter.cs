/*
 * Value equality for a tracked parameter: its current and old value, display value, unit, display
 * name and menu id. Equals, the == and != operators and GetHashCode all use the same eight string
 * properties. Because they agree, equal instances always produce equal hashes.
 */
using System;
using System.Collections.Generic;

namespace DRASATOR.IDTMLib.Tracking
{
    public class TrackingParameter : IEquatable<TrackingParameter>
    {
        public string DisplayName { get; set; }
        public string DisplayValue { get; set; }
        public string MenuId { get; set; }
        public string OldDisplayValue { get; set; }
        public string OldUnit { get; set; }
        public string OldValue { get; set; }
        public string Unit { get; set; }
        public string Value { get; set; }

        public static bool operator !=(TrackingParameter parameter1, TrackingParameter parameter2) => !(parameter1 == parameter2);

        /// <summary>
        /// Delegates to EqualityComparer.Default, which handles null on either side and otherwise
        /// calls Equals(TrackingParameter). The comparer's own null tests do not use this operator,
        /// so the != inside Equals does not recurse.
        /// </summary>
        public static bool operator ==(TrackingParameter parameter1, TrackingParameter parameter2) => EqualityComparer<TrackingParameter>.Default.Equals(parameter1, parameter2);

        public override bool Equals(object obj)
        {
            return Equals(obj as TrackingParameter);
        }

        public bool Equals(TrackingParameter other)
        {
            // String == is ordinal and case-sensitive, so a Unit of "Bar" does not equal one of
            // "bar".
            return other != null &&
                   MenuId == other.MenuId &&
                   DisplayValue == other.DisplayValue &&
                   OldDisplayValue == other.OldDisplayValue &&
                   DisplayName == other.DisplayName &&
                   OldUnit == other.OldUnit &&
                   OldValue == other.OldValue &&
                   Unit == other.Unit &&
                   Value == other.Value;
        }

        public override int GetHashCode()
        {
            var hashCode = -306114889;
            // Each step multiplies the running hash and adds one property's hash, with null giving
            // 0. Int arithmetic wraps around in the default unchecked context. Every property has
            // a setter, so changing one alters the hash; an instance must not be changed while it
            // is stored in a hashed collection.
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(MenuId);
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(DisplayValue);
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(OldDisplayValue);
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(DisplayName);
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(OldUnit);
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(OldValue);
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(Unit);
            hashCode = (hashCode * -1521134295) + EqualityComparer<string>.Default.GetHashCode(Value);
            return hashCode;
        }
    }
}
