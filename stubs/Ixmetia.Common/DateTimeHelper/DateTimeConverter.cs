// Stands in for the DTM toolkit's common library (Ixmetia.Common): date/time conversions of the
// device protocols.
using System;
using System.Globalization;
using System.Linq;

namespace Ixmetia.Common.DateTimeHelper
{
    public static class DateTimeConverter
    {
        public static readonly DateTime UnixEpochStartTime = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>Seconds since 1970-01-01 UTC to a UTC time.</summary>
        public static DateTime ConvertToUnixDateTime(uint seconds) => UnixEpochStartTime.AddSeconds(seconds);

        /// <summary>A time to seconds since 1970-01-01 UTC.</summary>
        public static uint ConvertFromUnixDateTime(DateTime dateTime) => (uint)(dateTime.ToUniversalTime() - UnixEpochStartTime).TotalSeconds;

        /// <summary>Frame text "year;month;day;hour;minute;second" (the separator's first char between the fields).</summary>
        public static string ConvertToFrameData(DateTime dateTime, char[] separator)
        {
            return string.Join(separator[0].ToString(), new[] { dateTime.Year, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second }
                .Select(v => v.ToString(CultureInfo.InvariantCulture)));
        }

        /// <summary>Reads the frame text written by ConvertToFrameData.</summary>
        public static DateTime ConvertToDateTime(string frameData, char[] separator)
        {
            var v = frameData.Split(separator, StringSplitOptions.RemoveEmptyEntries).Select(s => int.Parse(s.Trim(), CultureInfo.InvariantCulture)).ToArray();
            return new DateTime(v[0], v[1], v[2], v[3], v[4], v[5]);
        }

        /// <summary>One time field of a frame: Unix seconds, or an invariant date/time text.</summary>
        public static DateTime ConvertToDateTime(string field)
        {
            return uint.TryParse(field.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out var seconds)
                ? ConvertToUnixDateTime(seconds)
                : DateTime.Parse(field, CultureInfo.InvariantCulture);
        }
    }
}
