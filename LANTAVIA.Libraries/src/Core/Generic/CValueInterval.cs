using System;

namespace LANTAVIA.Libraries.Core.Generic
{
    public class CValueInterval<T>
    {
        private CVariantValue<T> m_Upper;
        private CVariantValue<T> m_Lower;

        /// <summary>
        /// 
        /// implicitly call default constructor and set dummy values
        /// 
        /// </summary>
        protected CValueInterval() {}
        /// <summary>
        /// 
        /// construct CValueInterval from a variant value
        /// and return the default instance of est:([m_Lower,m_Upper])
        /// 
        /// </summary>
        /// <param name="endpoint"></param>
        public CValueInterval(T endpoint) : this(endpoint,endpoint) { }
        /// <summary>
        /// 
        /// construct CValueInterval from a variant value
        /// and return the default instance of est:([m_Lower,m_Upper])
        /// 
        /// </summary>
        /// <param name="endpoint"></param>
        public CValueInterval(CVariantValue<T> endpoint) 
        {
            m_Upper = endpoint;
            m_Lower = endpoint;
        }
        /// <summary>
        /// 
        /// construct CValueInterval from a lower and upper value
        /// and return the default instance of est:([m_Lower,m_Upper])
        /// 
        /// </summary>
        /// <param name="lower"></param>
        /// <param name="upper"></param>
        public CValueInterval(T lower, T upper) 
        { 
            m_Lower = new CVariantValue<T>( lower );
            m_Upper = new CVariantValue<T>( upper );
        }
        /// <summary>
        /// 
        /// construct CValueInterval from a lower and upper value
        /// and return the default instance of est:([m_Lower,m_Upper])
        /// 
        /// </summary>
        /// <param name="lower"></param>
        /// <param name="upper"></param>
        public CValueInterval(CVariantValue<T> lower, CVariantValue<T> upper)
        { 
            m_Lower = lower;
            m_Upper = upper; 
        }
        /// <summary>
        /// 
        /// is this value interval never be construct
        /// 
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // A CVariantValue is compared with a raw T, so the result depends on how
                // CVariantValue overrides Equals.
                return m_Lower.Equals(default(T)) && m_Upper.Equals(default(T));
            }
        }
        public CVariantValue<T>.eCompare Compare(CVariantValue<T> val1, CVariantValue<T> val2)
        {
            // Only two floating values are compared; anything else gives pvNonCompare.
            if (!val1.IsFloating || !val2.IsFloating)
            {
                return CVariantValue<T>.eCompare.pvNonCompare;
            }
            if (val1 == val2) // exaktly 
            {
                return CVariantValue<T>.eCompare.pvEqual;
            }
            try
            {
                if (val1 == val2)
                {
                    return CVariantValue<T>.eCompare.pvEqual;
                }
                // The interval is a tolerance around val1: with lower 0.1 and upper 0.2, val1 1.0
                // matches val2 from 0.9 to 1.2.
                if (this != CValueInterval<T>.Empty && val2 >= val1 - m_Lower && val2 <= val1 + m_Upper)
                {
                    return CVariantValue<T>.eCompare.pvEpsilon;
                }
                // The result states val1 relative to val2: val2 above val1 gives pvLess.
                if (val2 > val1)
                {
                    return CVariantValue<T>.eCompare.pvLess;
                }
                return CVariantValue<T>.eCompare.pvGreater;
            }
            catch (System.Exception)
            {
                // Any exception from the operators gives pvNonCompare instead of propagating.
                return CVariantValue<T>.eCompare.pvNonCompare;
            }
        }
        /// <summary>
        /// 
        /// static object Empty for empty value interval
        /// 
        /// </summary>
        public static readonly CValueInterval<T> Empty = new CValueInterval<T>();
    }
}
