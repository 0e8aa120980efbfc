using System;
using System.Collections;

namespace Ixmetia.DTMKit.Util
{
    /// <summary>
    /// This Class provides useful util methods for arrays.
    /// </summary>
    public class Array
    {
        /// <summary>
        /// Function will be used to check, if two arrays have the same content
        /// </summary>
        /// <param name="arr1"></param>
        /// <param name="arr2"></param>
        /// <returns></returns>
        public static bool IsArrayContentEqual(long[] arr1, long[] arr2)
        {
            bool arrayContentIsEqual = (arr1.Length == arr2.Length);

            if (arrayContentIsEqual)
            {
                ArrayList arr2Items = new ArrayList(arr2);

                for (int cnt = arr1.Length, i = 0; i < cnt; i++)
                {
                    arrayContentIsEqual = arr2Items.Contains(arr1[i]);
                    if (! arrayContentIsEqual)
                    {
                        break;
                    }
                }
            }

            return arrayContentIsEqual;
        }
    }
}
