/*
 * Parses command-line options of the form /name=value, -name:value or a bare /name into a sorted
 * name-to-value table, then answers typed lookups with caller-supplied defaults. Parse accepts
 * either one string, which it splits on spaces, or a ready argument array. Options accumulate
 * across Parse calls because nothing clears the table. The getAs methods read only that table, so
 * they return their defaults for any name not parsed earlier.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DlStKit.IBaseLib.Parser;
using DRASATOR.DlStKit.BaseLib.Converter;

namespace DRASATOR.DlStKit.BaseLib.Parameter
{
    /// <summary>
    /// provides a simple command parser but conforms ISimpleParser
    /// </summary>
    public class SimpleCommandLineParser: ISimpleParser
    {
        /// <summary>
        /// Values are stored as strings, and a bare option gets "true". SortedList.Add throws
        /// ArgumentException for a name already present, and Parse does not catch it.
        /// </summary>
        private System.Collections.SortedList _CommandLineArguments = new System.Collections.SortedList();
        /// <summary>
        /// parse options separated by whitespaces divides name and value by '='
        /// else the value will be 'true'
        /// </summary>
        /// <param name="strCommandLine"></param>
        /// <returns></returns>
        public int Parse(string strCommandLine)
        {
            // Doubled or trailing spaces give no empty argument. A quoted value containing spaces
            // is split into several arguments.
            string[] strArgs = strCommandLine.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            return Parse(strArgs);
        }
        /// <summary>
        /// parse options separated by whitespaces divides name and value by '='
        /// else the value will be 'true'
        /// </summary>
        /// <param name="strArgs"></param>
        /// <returns></returns>
        public int Parse(string[] strArgs)
        {
            // i counts the processed arguments and is the return value. iState takes each argument
            // through step 0, which strips the leading '/' or '-', and step 1, which splits and
            // stores, before being reset.
            int i = 0;
            int iState = 0;
            string strArg = "";
            foreach (string arg in strArgs)
            {
                // Runs exactly the two steps per argument; the loop ends once iState reaches 2.
                while (iState < 2)
                {
                    switch (iState)
                    {
                        case 0:
                            // search options 
                            if ((arg[0] == '/') || (arg[0] == '-'))
                            {
                                strArg = arg.Substring(1);
                            }
                            iState++;
                           break;
                        case 1://  name=value 
                            {
                                // Both '=' and ':' separate name from value, so "/port=COM3" and
                                // "/port:COM3" both store "port" with "COM3". Exactly two parts
                                // are needed: "/a=b=c" gives three and is stored as "a" with
                                // "true".
                                string[] strSplit = strArg.Split(new char[] { '=', ':' });
                                if (strSplit.Length == 2)
                                {
                                    // cut leading and tailing '"' or '
                                    strSplit[1] = strSplit[1].Trim(new char[] { '"', '\'' });
                                    _CommandLineArguments.Add(strSplit[0], strSplit[1]);
                                }
                                else
                                {
                                    _CommandLineArguments.Add(strSplit[0], "true");
                                }
                            }
                            iState++;
                            break;
                        case 2:
                            break;
                        case 3:
                            break;
                    }
                }
                iState = 0;
                i++;
            }
            // Returns the number of array elements, not the number of entries in the table.
            return i;
        }
        public bool getAsBool(string strName, bool bDefaultValue)
        {
            bool bRet = bDefaultValue;
            if (_CommandLineArguments.ContainsKey(strName) == true)
            {
                string strOn = (string)_CommandLineArguments[strName];
                strOn = strOn.ToLower();

                // Comparison is on the lowered text, so "ON", "True" and "+" give true. Any other
                // value present, such as "0" or "no", gives false, not the default.
                if ((strOn == "true") || (strOn == "on") || (strOn == "1") || (strOn == "+"))
                {
                    bRet = true;
                }
                else
                {
                    bRet = false;
                }
            }
            return bRet;
        }
        public string getAsString(string strName, string strDefaultValue)
        {
            if (_CommandLineArguments.ContainsKey(strName) == true)
            {
                return (string)_CommandLineArguments[strName];
            }
            return strDefaultValue;
        }
        public int getAsInt(string strName, int iDefaultValue)
        {
            int iRet = iDefaultValue;
            if (_CommandLineArguments.ContainsKey(strName) == false)
            {
                return iRet;
            }
            string strValue = getAsString(strName, "0");
            try
            {
                // Convert.ToInt32 parses with the current culture. Malformed or out-of-range text
                // falls back to iDefaultValue, e.g. "12a" gives the default.
                iRet = Convert.ToInt32(strValue);
            }
            catch
            {
                iRet = iDefaultValue;
            }
            return iRet;
        }
        public float getAsFloat(string strName, float flDefaultValue)
        {
            if (_CommandLineArguments.ContainsKey(strName) == false)
            {
                return flDefaultValue;
            }
            string strValue = getAsString(strName, "0");
            strValue = strValue.Replace('.', ',');
            return (float)FloatConverter.ToDouble(strValue);
        }
    }
}
