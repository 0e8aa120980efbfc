/*
 * Turns named column values into a typed pump record. SetDataItem keeps every raw string in a
 * case-insensitive dictionary and, for recognised names, also parses it into the matching
 * property. GetDataItem hands back the raw string. Curve strings become double arrays through
 * ToArray, and numeric columns go through FloatConverter.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DlStKit.BaseLib.Converter;
using DRASATOR.DlStKit.PumpWare.Interfaces.Pumps;

namespace DRASATOR.DlStKit.PumpWare.Lib.Pumps
{
    /// <summary>
    /// One row of the Pumps table: PumpDataManager hands over every column by name. Curve columns
    /// (Q, H, P, NPSH) hold their points separated by ';' (or '|' or blanks); Key is the CSVKey.
    /// </summary>
    public class PumpDataItem : IPumpData, ISetData
    {
        /// <summary>
        /// Keys are case-insensitive, so "q" and "Q" share one entry, and a later call with either
        /// name overwrites the earlier value.
        /// </summary>
        private Dictionary<string, string> mItems = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public string Baureihe { get; set; }
        public double Drehzahl { get; set; }
        public int Groesse { get; set; }
        public string Stufen { get; set; }
        public string Generation { get; set; }
        public double[] Q { get; set; }
        public double[] H { get; set; }
        public double[] P { get; set; }
        public double[] NPSH { get; set; }
        public string CSVKey { get; set; }

        public bool SetDataItem(string Name, string Value)
        {
            // The value is stored before the switch, so even names that return false stay readable
            // through GetDataItem.
            mItems[Name] = Value;
            switch (Name.ToUpperInvariant())
            {
                case "BAUREIHE": Baureihe = Value; break;
                case "DREHZAHL": Drehzahl = FloatConverter.ToDouble(Value); break;
                // The cast truncates toward zero, so a parsed 12.7 becomes 12.
                case "GROESSE": Groesse = (int)FloatConverter.ToDouble(Value); break;
                case "STUFEN": Stufen = Value; break;
                case "GENERATION": Generation = Value; break;
                case "Q": Q = ToArray(Value); break;
                case "H": H = ToArray(Value); break;
                case "P": P = ToArray(Value); break;
                case "NPSH": NPSH = ToArray(Value); break;
                case "KEY":
                case "CSVKEY": CSVKey = Value; break;
                default: return false;
            }
            return true;
        }

        public string GetDataItem(string Name)
        {
            string value;
            return mItems.TryGetValue(Name, out value) ? value : null;
        }

        private static double[] ToArray(string Value)
        {
            List<double> values = new List<double>();
            // Empty entries are dropped, so "1;;2 | 3" gives {1, 2, 3} and an empty string gives
            // an empty array.
            foreach (string s in Value.Split(new char[] { ';', '|', ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries))
            {
                values.Add(FloatConverter.ToDouble(s));
            }
            return values.ToArray();
        }
    }
}
