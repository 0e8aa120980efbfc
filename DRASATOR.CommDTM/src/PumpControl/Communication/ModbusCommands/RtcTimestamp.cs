/*
 * Maps a 10-byte real-time-clock record to named fields and formats it as a date-time string.
 * Invalid field combinations produce DateTime.MinValue instead of an exception.
 */
using System;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
    public struct RtcTimestamp
    {
        public byte Seconds;
        public byte Minutes;
        public byte Hours;
        public byte Day;
        public byte Month;
        public byte Dummy1;
        public ushort Year;
        public byte DayOfWeek;
        public byte Dummy2;

        public RtcTimestamp (ushort year, byte month, byte day, byte hours, byte minutes, byte seconds, byte dayOfWeek)
        {
            Year = year;
            Month = month;
            Day = day;
            Hours = hours;
            Minutes = minutes;
            Seconds = seconds;
            DayOfWeek = dayOfWeek;
            Dummy1 = 0;
            Dummy2 = 0;
        }

        /// <summary>
        /// The layout is seconds, minutes, hours, day, month, a padding byte, a two-byte year at
        /// offset 6 in the host's BitConverter byte order, day of week, and a final padding byte.
        /// The array must hold at least 10 bytes.
        /// </summary>
        public RtcTimestamp(byte[] bytes)
        {
            Seconds = bytes[0];
            Minutes = bytes[1];
            Hours = bytes[2];
            Day = bytes[3];
            Month = bytes[4];
            Dummy1 = bytes[5];
            Year = BitConverter.ToUInt16(bytes, 6);
            DayOfWeek = bytes[8];
            Dummy2 = bytes[9];
        }

        private DateTime Timestamp
        {
            get
            {
                try
                {
                    return new DateTime(Year, Month, Day, Hours, Minutes, Seconds);
                }
                catch (Exception)
                {
                }

                // Out-of-range values, such as month 0 or day 31 in April, make the DateTime
                // constructor throw, and that exception is swallowed here.
                return DateTime.MinValue;
            }
        }

        /// <summary>
        /// Format date time string as expected by PumpDevice service
        /// </summary>
        public string ToServiceProtocolTimestamp()
        {
            // DateTime.ToString without a format follows the current culture, so the text depends
            // on the machine's settings.
            return Timestamp.ToString();
        }
    }
}
