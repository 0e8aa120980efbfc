using System;
using System.Diagnostics;
using System.Globalization;

namespace DRASATOR.DlStKit.BaseLib.Converter
{
    public class FloatConverter
    {
        public static double ToDouble(string strValue)
        {
            double dblRet = 0.0;
            try
            {
                if ((strValue != null) && (strValue.Length > 0))
                {
                    string strDouble;
                    // The culture's currency separator decides the direction of the rewrite. Under
                    // a culture using ',' the text "3.25" becomes "3,25" and parses to 3.25; under
                    // one using '.' the text "3,25" becomes "3.25".
                    if (CultureInfo.CurrentCulture.NumberFormat.CurrencyDecimalSeparator != ".")
                    {
                        // fuddel dots to commas (example: important for OPC stuff)
                        strDouble = strValue.Replace('.', ',');
                        dblRet = Convert.ToDouble(strDouble);
                    }
                    else
                    {
                        // fuddel commas to dots
                        strDouble = strValue.Replace(',', '.');
                        dblRet = Convert.ToDouble(strDouble);
                    }
                }
            }
            catch (System.Exception ex)
            {
                // Parse failures, including overflow and malformed text, only go to the trace
                // output; the caller still receives 0.0, the same as for null or empty input.
                string s = string.Format("FloatConverter ToDouble(): <{0}> could not be converted. reason:\r\n{1}\r\n", strValue, ex.Message);
                System.Diagnostics.Trace.WriteLine(s);
            }
            return dblRet;
        }
        public static int ToInt(string strValue)
        {
            // The cast truncates toward zero, e.g. "7,9" gives 7 and "-7.9" gives -7.
            return (int)ToDouble(strValue);
        }

        public static int GetNumberOfDecimalPlaces(string Value)
        { 
            int iRet = 0; 
            // Counts the characters after the first ',' or, when there is none, after the first
            // '.'; e.g. "12,345" gives 3 and "12" gives 0.
            if (Value.Contains(",")) 
            { 
                int i = Value.IndexOf(',');
                // remove string before comma and itself
                string s = Value.Substring(i+1);
                iRet = s.Length;
            }
            else if (Value.Contains("."))
            {
                int i = Value.IndexOf('.');
                // remove string before comma and itself
                string s = Value.Substring(i + 1);
                iRet = s.Length;
            }
            return iRet;
        }


        public static string DoubleToString(double dblValue, int NumberOfDecimalPlaces)
        {
            string strValue = dblValue.ToString();

            // Only 0 to 4 places have their own pattern. Any other count, including a negative
            // one, falls back to "F", which uses the culture's NumberDecimalDigits. Output carries
            // the current culture's separator, e.g. 3.14159 with 2 gives "3.14" under a '.'
            // culture.
            switch (NumberOfDecimalPlaces)
            {
                // The pattern "0." prints no decimals and rounds rather than truncates, e.g. 2.6
                // gives "3".
                case 0: strValue = dblValue.ToString("0."); break;
                case 1: strValue = dblValue.ToString("0.0"); break;
                case 2: strValue = dblValue.ToString("0.00"); break;
                case 3: strValue = dblValue.ToString("0.000"); break;
                case 4: strValue = dblValue.ToString("0.0000"); break;
                default: strValue = dblValue.ToString("F"); break;
            }
            return strValue;
        }
        /// <summary>
        /// if a string need to be used as float it could have other 
        /// decimal point because of different cultur id.
        /// Using Convert() or DoubleToString() would result in chaos
        /// </summary>
        /// <param name="strDBLValue"></param>
        /// <param name="NumberOfDecimalPlaces"></param>
        /// <returns></returns>
        public static string StringToString(string strDBLValue, int NumberOfDecimalPlaces)
        {
            double dblValue = ToDouble(strDBLValue);
            return DoubleToString(dblValue, NumberOfDecimalPlaces);
        }

        public static double CutTo(double dblIn, int NumberOfDecimalPlaces)
        {
            // Truncates toward zero rather than rounding. For 2 places the factor is 100, so 3.789
            // becomes 378 / 100 = 3.78, and -3.789 becomes -3.78.
            int i = Convert.ToInt32(Math.Pow(10.0, NumberOfDecimalPlaces));
            int iv = ((int)(dblIn * i));
            return (double)iv / (double)i;
        }
     }
}
