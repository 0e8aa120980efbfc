/*
 * Wraps a value of any type T to give it comparison and arithmetic operators: equality goes
 * through EqualityComparer<T>.Default, ordering through Comparer<T>.Default, and + and - through a
 * round trip via double.
 */
using System;
using System.Collections.Generic;

namespace LANTAVIA.Libraries.Core.Generic
{
    /// <summary>
    /// A value of type T that can be compared and added or subtracted like a number. A struct, so
    /// an unset field holds default(T).
    /// </summary>
    public struct CVariantValue<T>
    {
        public enum eCompare { pvNonCompare, pvEqual, pvEpsilon, pvLess, pvGreater }

        private readonly T m_Value;

        public CVariantValue(T value)
        {
            m_Value = value;
        }

        /// <summary>true for float, double and decimal values</summary>
        public bool IsFloating
        {
            get { return m_Value is float || m_Value is double || m_Value is decimal; }
        }

        public override bool Equals(object obj)
        {
            if (obj is CVariantValue<T>)
                return EqualityComparer<T>.Default.Equals(m_Value, ((CVariantValue<T>)obj).m_Value);
            // A raw T also matches, so new CVariantValue<int>(5).Equals(5) is true, while anything
            // else, including null, gives false.
            return obj is T && EqualityComparer<T>.Default.Equals(m_Value, (T)obj);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T>.Default.GetHashCode(m_Value);
        }

        private static int Cmp(CVariantValue<T> a, CVariantValue<T> b)
        {
            // Comparer<T>.Default throws ArgumentException when T implements neither
            // IComparable<T> nor IComparable.
            return Comparer<T>.Default.Compare(a.m_Value, b.m_Value);
        }

        private static CVariantValue<T> Calc(CVariantValue<T> a, CVariantValue<T> b, int sign)
        {
            // Both values are converted to double, so T must be convertible by Convert. For byte,
            // 200 + 100 gives 300.0 and ChangeType to byte throws OverflowException; for int, 7 -
            // 2 is 7 + (-1 * 2) = 5.0, which converts back to 5.
            double d = Convert.ToDouble(a.m_Value) + sign * Convert.ToDouble(b.m_Value);
            return new CVariantValue<T>((T)Convert.ChangeType(d, typeof(T)));
        }

        public static bool operator ==(CVariantValue<T> a, CVariantValue<T> b) { return a.Equals(b); }
        public static bool operator !=(CVariantValue<T> a, CVariantValue<T> b) { return !a.Equals(b); }
        public static bool operator >(CVariantValue<T> a, CVariantValue<T> b) { return Cmp(a, b) > 0; }
        public static bool operator <(CVariantValue<T> a, CVariantValue<T> b) { return Cmp(a, b) < 0; }
        public static bool operator >=(CVariantValue<T> a, CVariantValue<T> b) { return Cmp(a, b) >= 0; }
        public static bool operator <=(CVariantValue<T> a, CVariantValue<T> b) { return Cmp(a, b) <= 0; }
        public static CVariantValue<T> operator +(CVariantValue<T> a, CVariantValue<T> b) { return Calc(a, b, 1); }
        public static CVariantValue<T> operator -(CVariantValue<T> a, CVariantValue<T> b) { return Calc(a, b, -1); }
    }
}
