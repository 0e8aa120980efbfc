/*
 * Converts a value between two units with a linear factor and offset taken from a fixed in-memory
 * table of length and pressure units. Convert scans the table for the unit pair, reports OK or
 * E_ObjectNotFound as its return code and delivers the result through the ref parameter.
 * ListOfConversionItems exposes the live list, so entries added through it take part in later
 * lookups.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DlStKit.IBaseLib.Converter;
using DRASATOR.DlStKit.IBaseLib;
using DRASATOR.DlStKit.IBaseLib.Logging;
using DRASATOR.DlStKit.Resources.Constants;
using DRASATOR.DlStKit.BaseLib.Misc;

namespace DRASATOR.DlStKit.BaseLib.Converter
{
    public class SimpleUnitConverter: SimpleObjectFactoryUser, IUnitConverter
    {
        /// <summary>
        /// Each entry maps one ordered pair of units. No inverse is derived automatically, so both
        /// directions are listed where needed, e.g. bar to kPa and kPa to bar.
        /// </summary>
        private List<UnitConversionItem> mListOfConversionItems = new List<UnitConversionItem>
            {
                // length:
            new UnitConversionItem("m to mm", "m", "mm", 1000.0, 0.0),
            new UnitConversionItem("mm to m", "mm", "m", 0.001, 0.0),
                // pressure:
            new UnitConversionItem("kpa to bar", "kPa", "bar", 0.01, 0.0),
            new UnitConversionItem("kpa to bar", "kPa", "PSI", 0.145038, 0.0),
            new UnitConversionItem("kpa to bar", "kPa", "ftH2O", 0.334887, 0.0),
            new UnitConversionItem("kpa to bar", "kPa", "mWS", 0.101974, 0.0),
            
            //from bar to ...
            new UnitConversionItem("bar to kpa", "bar", "kPa", 100.0, 0.0),
            new UnitConversionItem("bar to PSI", "bar", "PSI", 14.503774389728, 0.0),
            new UnitConversionItem("bar to mWS", "bar", "mWS", 10.197162129779, 0.0),
            new UnitConversionItem("bar to ftH2O", "bar", "ftH2O", 33.456229215318, 0.0),
            };

        public int Convert(double ValueIn, string UnitIn, string UnitOut, ref double ValueOut)
        {
            // ValueOut keeps the value the caller passed when no entry matches.
            int iRet = CommonErrorCodes.E_ObjectNotFound;
            // search for corresponding item in list
            foreach (UnitConversionItem item in mListOfConversionItems)
            {
                // Unit names match case-insensitively, so "KPA" finds the "kPa" entries. The loop
                // does not stop at a match, so with duplicate pairs the last one wins. Example: 2
                // bar to PSI gives 2 * 14.503774389728 + 0 = 29.007548779456.
                if (item.UnitIn.ToLower() == UnitIn.ToLower() && item.UnitOut.ToLower() == UnitOut.ToLower())
                {
                    ValueOut = ValueIn * item.Factor + item.Offset;
                    iRet = CommonErrorCodes.OK;
                }
            }
            return iRet;
        }

        public List<UnitConversionItem> ListOfConversionItems
        {
            get
            {
                return mListOfConversionItems;
            }
        }
    }
}
