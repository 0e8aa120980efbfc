/*
 * Exception whose text lives in OpcErrorMessage; Message keeps the framework default because the
 * base constructor receives no argument.
 */
using System;

namespace DRASATOR.OPC
{
    public class OpcException : Exception
    {
        private string mOpcErrorMessage = string.Empty;

        public OpcException(string message)
        {
            mOpcErrorMessage = message;
        }

        public string OpcErrorMessage
        {
            get { return mOpcErrorMessage; }
        }
    }
}
