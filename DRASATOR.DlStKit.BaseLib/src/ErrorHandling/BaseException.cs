/*
 * Exception that carries an ErrorCode and a critical flag in addition to the message. Both can be
 * set in the constructor or changed later, and ToString appends them after the standard exception
 * text.
 */
using System;
using DRASATOR.DlStKit.IBaseLib;

namespace DRASATOR.DlStKit.BaseLib.ErrorHandling
{
    public class BaseException : System.Exception
    {
        /// <summary>
        /// False unless the three-argument constructor or the CriticalError setter sets it.
        /// </summary>
        private bool bCriticalError = false;
        private ErrorCode _ErrorCode = ErrorCode.Unknown;

        public BaseException(string Description, ErrorCode ErrorCode)
            : base(Description)
        {
            _ErrorCode = ErrorCode;
        }

        public BaseException(string Description, ErrorCode ErrorCode, bool bCritical)
            : base(Description)
        {
            _ErrorCode = ErrorCode;
            bCriticalError = bCritical;
        }
        public bool CriticalError
        {
            get { return bCriticalError; }
            set { bCriticalError = value; }
        }
        public ErrorCode Error
        {
            get { return _ErrorCode; }
            set { _ErrorCode = value; }
        }

        public override string ToString()
        {
            string str = base.ToString();
            // Adds two lines after the base text, e.g. "...\r\nInvalidArgument\r\ncritical =
            // False".
            str += "\r\n" + _ErrorCode.ToString() + "\r\ncritical = " + bCriticalError.ToString();
            return str;
        }
    }
}
