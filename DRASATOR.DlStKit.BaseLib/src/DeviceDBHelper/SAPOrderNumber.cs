/*
 * Splits an order number string into order number, position and index parts, chosen by its length.
 * The constructor accepts 10, 16 or 18 characters and throws BaseException with InvalidArgument
 * for any other length. The parts are fixed at construction, and later changes through the part
 * setters leave CompleteNumber as it was.
 */
using System;
using DRASATOR.DlStKit.BaseLib.ErrorHandling;
using DRASATOR.DlStKit.IBaseLib;

namespace DRASATOR.DlStKit.BaseLib.DeviceDBHelper
{
    public class SAPOrderNumber
    {
        private string mCompleteNumber = "";
        private string mOrderNumber = "";
        private string mPosition = "";
        private string mIndex = "";

        public SAPOrderNumber(string Number)
        {
            mCompleteNumber = Number;

            // Only the order part is filled for 10 characters; Position and Index stay empty
            // strings.
            if (Number.Length == 10)
            {
                mOrderNumber = Number;
            }
            else if (Number.Length == 18)
            {
                // 18 characters split as 10 + 6 + 2, e.g. "123456789000001002" gives order
                // "1234567890", position "000010" and index "02".
                mOrderNumber = Number.Substring(0,10);
                mPosition = Number.Substring(10, 6);
                mIndex = Number.Substring(16, 2);
            }
            else if (Number.Length == 16)
            {
                mOrderNumber = Number.Substring(0, 10);
                mPosition = Number.Substring(10, 6);
                // A 16-character number gets the index "01". That index is also appended to
                // CompleteNumber, so in this case it always has 18 characters.
                mIndex = "01";
                mCompleteNumber += mIndex;
            }
            else
            {
                throw new BaseException(Number + " has invalid format", ErrorCode.InvalidArgument);
            }
        }

        public string CompleteNumber
        {
            get
            {
                return mCompleteNumber;
            }
        }
        public string OrderNumber
        {
            get
            {
                return mOrderNumber;
            }
            set
            {
                mOrderNumber = value;
            }
        }
        public string Position
        {
            get
            {
                return mPosition;
            }
            set
            {
                mPosition = value;
            }
        }
        public string Index
        {
            get
            {
                return mIndex;
            }
            set
            {
                mIndex = value;
            }
        }
    }
}
