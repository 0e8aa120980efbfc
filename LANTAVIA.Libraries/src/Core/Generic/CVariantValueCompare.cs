/*
 * Exposes CVariantValue<T> ordering through the non-generic IComparer, using the type's == and >
 * operators; both arguments must cast to CVariantValue<T>.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace LANTAVIA.Libraries.Core.Generic
{
    public class CVariantValueCompare<T> : IComparer
    {
        int IComparer.Compare( Object x, Object y )
        {
            if( (CVariantValue<T>) x == ( CVariantValue<T> ) y )
            {
                return 0;
            }
            if ( (CVariantValue<T>)x > ( CVariantValue<T> ) y )
            {
                return 1;
            }
            return -1;
        } //! Compare()
    }
}
