/*
 * Thrown by IOResponseManager once its counted response errors reach the configured maximum.
 */
using System;


namespace DRASATOR.DTMLib.Communication.IOResponse
{
    public class IOResponseException : Exception
    {
        public IOResponseException()
            : base()
        {
        }
    }
}
