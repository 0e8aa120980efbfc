/*
 * Wraps an optional serial number string and exposes its availability, a numeric view and a copy.
 */
using System;

namespace DRASATOR.DTMLib.Communication
{
    public class SerialNumber
    {
        private String mNumber;

        public SerialNumber()
        { }

        public SerialNumber(String number)
        {
            mNumber = number;
        }

        /// <summary>
        /// True only for a non-null, non-empty string; whitespace alone still counts as available.
        /// </summary>
        public Boolean IsNumberAvailable
        {
            get
            {
                return mNumber != null && mNumber.Length > 0;
            }
        }
        public String Number
        {
            get
            {
                return mNumber;
            }
            set
            {
                mNumber = value;
            }
        }
        /// <summary>
        /// Returns -1 instead of throwing when the string is missing or long.Parse fails. For
        /// example, "00123" gives 123, while "12a" or a value beyond the range of long gives -1.
        /// </summary>
        public long NumberAsLong
        {
            get
            {
                if (mNumber != null && mNumber.Length > 0)
                {
                    try
                    {
                        return long.Parse(mNumber);
                    }
                    catch (Exception)
                    { }
                }

                return -1;
            }
        }

        /// <summary>
        /// Returns a new instance, so setting Number on the copy leaves the source unchanged.
        /// </summary>
        public SerialNumber Copy()
        {
            return new SerialNumber()
            {
                Number = this.Number
            };
        }
    }
}
