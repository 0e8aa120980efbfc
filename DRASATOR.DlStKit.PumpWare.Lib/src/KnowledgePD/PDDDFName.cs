/*
 * Builds a lowercase-prefixed .ddf file name from a manufacturer, an efficiency class, a rated
 * power, a pole count, a language code, a version and optional extra data. The power is normalised
 * through a double into a dot-decimal string, and the pole count is cut down to an integer. The
 * extra data picks one of four name layouts, and text containing "supreme" switches the name to an
 * rpm and drive-size form.
 */
using System;

using DRASATOR.DlStKit.BaseLib.Converter;

namespace DRASATOR.DlStKit.PumpWare.Lib.KnowledgePD
{
    public class PDDDFName
    {
        public static string GetDDFFileName(string Manufactorer,
                                            string EFFCNC_CLSS,
                                            string RTD_MTR_PWR,
                                            string MTR_POLE_NMBR,
                                            string Language2Letters,
                                            string Version,
                                            string AdditionalData,
                                            string DriveSize)
        {
            string RetVal = "";
            string strRTD_MTR_PWR = "";

            // Parsing and reprinting the power normalises its spelling, and swapping ',' for '.'
            // keeps a dot decimal even where the current culture prints a comma; for example, if
            // "5,5" parses to 5.5, the name part becomes "5.5".
            strRTD_MTR_PWR = FloatConverter.ToDouble(RTD_MTR_PWR).ToString();
            strRTD_MTR_PWR = strRTD_MTR_PWR.Replace(',', '.');

            double dblTmp = FloatConverter.ToDouble(MTR_POLE_NMBR);
            // The cast truncates toward zero, so a pole value parsed as 4.0 gives 4.
            int PoleNumber = (int)dblTmp;

            if (AdditionalData == "")
            {
                //no additional data -> no minus "-", no supreme string

                if (EFFCNC_CLSS == "")
                {
                    // Example: "ABC", class "", power 5.5, poles 2, language "en", version "1"
                    // gives "abc_2pol_5.5kw_en_v1.ddf". Language, Version and DriveSize are
                    // inserted without any case change.
                    RetVal = string.Format("{0}_{1}pol_{2}kw_{3}_v{4}.ddf", Manufactorer.ToLower(), PoleNumber, strRTD_MTR_PWR, Language2Letters, Version);
                }
                else
                {
                    RetVal = string.Format("{0}_{5}_{1}pol_{2}kw_{3}_v{4}.ddf", Manufactorer.ToLower(), PoleNumber, strRTD_MTR_PWR, Language2Letters, Version, EFFCNC_CLSS.ToLower());
                }
            }
            else
            {
                // The test ignores case, and the efficiency class plays no part in this layout.
                if (AdditionalData.ToLower().Contains("supreme") == true)
                {
                    // Only the pole counts 2 and 4 are turned into rpm values; any other count is
                    // written unchanged before "rpm".
                    if (PoleNumber == 2)
                    {
                        PoleNumber = 3000;
                    }
                    else if (PoleNumber == 4)
                    {
                        PoleNumber = 1500;
                    }

                    RetVal = string.Format("{0}_{5}_{1}rpm_{2}kw_drv_{6}kw_{3}_v{4}.ddf",
                                            Manufactorer.ToLower(),
                                            PoleNumber, strRTD_MTR_PWR,
                                            Language2Letters,
                                            Version,
                                            AdditionalData.ToLower(),
                                            DriveSize);
                }
                else
                {
                    if (EFFCNC_CLSS == "")
                    {
                        RetVal = string.Format("{0}_{5}_{1}pol_{2}kw_{3}_v{4}.ddf", Manufactorer.ToLower(), PoleNumber, strRTD_MTR_PWR, Language2Letters, Version, AdditionalData.ToLower());
                    }
                    else
                    {
                        // Puts the additional data before the efficiency class, the reverse of the
                        // order in the supreme layout.
                        RetVal = string.Format("{0}_{6}_{5}_{1}pol_{2}kw_{3}_v{4}.ddf", Manufactorer.ToLower(), PoleNumber, strRTD_MTR_PWR, Language2Letters, Version, EFFCNC_CLSS.ToLower(), AdditionalData.ToLower());
                    }
                }
            }

            return RetVal;
        }
    }
}
