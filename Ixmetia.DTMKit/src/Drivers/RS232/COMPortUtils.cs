/*
 * Lists the serial port names that contain "COM", each with a colon appended, and holds two fixed
 * marker strings.
 */
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;

namespace Ixmetia.DTMKit.Drivers.RS232
{
    public static class ComPortUtils
    {
        public const string NoDefaultComPort = "NO DEFAULT COM PORT";
        public const string NotFound = "not found";

        public static IEnumerable<string> GetAvailableComPorts()
        {
            // For example, COM3 becomes "COM3:".
            return SerialPort.GetPortNames().Where(p => p.Contains("COM")).Select(p => p + ":");
        }
    }
}
