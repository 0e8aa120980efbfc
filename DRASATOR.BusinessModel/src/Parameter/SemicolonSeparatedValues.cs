namespace DRASATOR.BusinessModel.Parameter
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text.RegularExpressions;

    /// <summary>Helper method to handle multiple values that are separated via <code>;</code>.</summary>
    public static class SemicolonSeparatedValues
    {
        /// <summary>Regex for checking if the value matches the semicolon separated rule.</summary>
        public static Regex Regex { get; } = new Regex(@"^(\d+)(;\d+)*$");

        /// <summary>Converts the given text into semicolon separated array of uint.</summary>
        /// <param name="text">The description text.</param>
        /// <returns>The parsed uint array.</returns>
        public static uint[] ToUInt32Array(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return Array.Empty<uint>();
            }

            // Each piece must be a decimal number that fits in a uint; an empty piece such as in
            // "1;;2" or a trailing ';' makes Convert throw, so callers should check the text
            // against Regex first.
            return text.Split(';').Select(s => Convert.ToUInt32(s)).ToArray();
        }

        /// <summary>Converts the given text into semicolon separated list of ushorts.</summary>
        /// <param name="text">The description text.</param>
        /// <returns>The parsed ushort list.</returns>
        public static List<ushort> ToUInt16List(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return new List<ushort>();
            }

            // Same rule as above with the ushort range: "70000" fits the pattern but overflows and
            // throws.
            return text.Split(';').Select(s => Convert.ToUInt16(s)).ToList();
        }

        /// <summary>Converts to a string.</summary>
        /// <typeparam name="T">The target type.</typeparam>
        /// <param name="values">The values.</param>
        /// <returns>The semicolon separated value string.</returns>
        public static string ToString<T>(IEnumerable<T> values)
        {
            // Convert.ToString uses the current culture, so the output only matches the Regex for
            // non-negative integer values.
            IEnumerable<string> stringValues = values.Select(x => Convert.ToString(x));
            return string.Join(";", stringValues);
        }
    }
}
