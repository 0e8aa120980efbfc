/*
 * Exception for serial-port errors; the constructor that takes only an inner exception gives it
 * the fixed message "Receive Thread Exception".
 */
using System;

namespace Ixmetia.DTMKit.Drivers.RS232
{
    public class CommPortException : ApplicationException
    {
        public CommPortException(string desc)
            : base(desc)
        {
        }

        public CommPortException(string desc, Exception e)
            : base(desc, e)
        {
        }

        public CommPortException(Exception e)
            : base("Receive Thread Exception", e)
        {
        }
    }
}
