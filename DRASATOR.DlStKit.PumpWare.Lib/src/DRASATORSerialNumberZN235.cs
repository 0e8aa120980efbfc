/*
 * Maps calendar half-years to short serial-number tokens and builds serial-number strings from the
 * current date. One static list, shared by every instance, holds the token, year and half-year
 * entries. It is filled with built-in defaults only while it is empty, or replaced wholesale by a
 * list deserialized from an XML file. GetCurrent derives the half-year from today's month and
 * looks up its token through GetSerialNumber. It can then append the month within the half-year
 * and a "/"-separated technical-change suffix.
 */
using System;
using System.Collections.Generic;

using System.Xml.Serialization;
using System.IO;

namespace DRASATOR.DlStKit.PumpWare.Lib
{
    public class HalfYearData
    {
        /// <summary>
        /// Prefix text placed at the start of every serial number built for this half-year.
        /// </summary>
        public string Token;
        public int Year; //e.g. 2010
        public int Halfyear; //1 = 1stHY, 2= 2ndHY

        public HalfYearData() {
        }

        public HalfYearData(string Token, int Year, int Halfyear) {
            this.Token = Token;
            this.Year = Year;
            this.Halfyear = Halfyear;
        }
    }

    /// <summary>
    /// DRASATOR-Seriennummerberechnung Z.N.235
    /// </summary>
    public class DRASATORSerialNumberZN235
    {
        /// <summary>
        /// Static, so loading a file through any instance changes the lookups of all instances.
        /// </summary>
        private static List<HalfYearData> ListOfHalfYearData = new List<HalfYearData>();

        public DRASATORSerialNumberZN235() {
            LoadStaticList();
        }
        public DRASATORSerialNumberZN235(string FileName) {
            LoadDynamicList(FileName);
        }

        public void LoadDynamicList(string FileName) {
            // Cleared before the file is opened, so if reading throws, the list stays empty and
            // the next lookup refills it with the defaults.
            ListOfHalfYearData.Clear();
            TextReader textReader = new StreamReader(FileName);
            XmlSerializer deserializer = new XmlSerializer(typeof(List<HalfYearData>));
            ListOfHalfYearData = (List<HalfYearData>)deserializer.Deserialize(textReader);
            textReader.Close();
        }

        public void StoreList(string FileName) {
            // Writes the defaults only when the list is empty; a list already loaded from XML is
            // written as it is.
            LoadStaticList();

            XmlSerializer ser = new XmlSerializer(typeof(List<HalfYearData>));
            // FileMode.Create overwrites an existing file.
            Stream writer = new FileStream(FileName, FileMode.Create, FileAccess.Write, FileShare.None);
            ser.Serialize(writer, ListOfHalfYearData);
            writer.Close();
        }

        private static void LoadStaticList() {
            // The guard keeps a list loaded from XML from being overwritten or extended by the
            // defaults.
            if (ListOfHalfYearData.Count == 0) {
                /* add defined tokens... they are not defined for infinity ... */
                ListOfHalfYearData.Add(new HalfYearData("S-W", 2010, 1));
                // The table covers only 2010 to 2021, and the letters J and O are never used as
                // tokens.
                ListOfHalfYearData.Add(new HalfYearData("S-X", 2010, 2));
                ListOfHalfYearData.Add(new HalfYearData("S-Y", 2011, 1));
                ListOfHalfYearData.Add(new HalfYearData("S-Z", 2011, 2));
                ListOfHalfYearData.Add(new HalfYearData("S-A", 2012, 1));
                ListOfHalfYearData.Add(new HalfYearData("S-B", 2012, 2));
                ListOfHalfYearData.Add(new HalfYearData("S-C", 2013, 1));
                ListOfHalfYearData.Add(new HalfYearData("S-D", 2013, 2));
                ListOfHalfYearData.Add(new HalfYearData("S-E", 2014, 1));
                ListOfHalfYearData.Add(new HalfYearData("S-F", 2014, 2));
                ListOfHalfYearData.Add(new HalfYearData("S-G", 2015, 1));
                ListOfHalfYearData.Add(new HalfYearData("S-H", 2015, 2));
                ListOfHalfYearData.Add(new HalfYearData("S-I", 2016, 1));
                ListOfHalfYearData.Add(new HalfYearData("S-K", 2016, 2));
                ListOfHalfYearData.Add(new HalfYearData("S-L", 2017, 1));
                ListOfHalfYearData.Add(new HalfYearData("S-M", 2017, 2));
                ListOfHalfYearData.Add(new HalfYearData("S-N", 2018, 1));
                ListOfHalfYearData.Add(new HalfYearData("S-P", 2018, 2));
                ListOfHalfYearData.Add(new HalfYearData("S-Q", 2019, 1));
                ListOfHalfYearData.Add(new HalfYearData("S-R", 2019, 2));
                ListOfHalfYearData.Add(new HalfYearData("S-S", 2020, 1));
                ListOfHalfYearData.Add(new HalfYearData("S-T", 2020, 2));
                ListOfHalfYearData.Add(new HalfYearData("S-U", 2021, 1));
                ListOfHalfYearData.Add(new HalfYearData("S-V", 2021, 2));
            }

        }

        public string GetCurrent(bool bWithMonth, string TechnicalChange) {
            string CurrentSerialNumber = "";
            DateTime dt = DateTime.Now;
            int HY = 1;
            // Months 1 to 6 give half-year 1, and months 7 to 12 give half-year 2.
            if (dt.Month > 6) {
                HY = 2;
            }
            // For a year outside the table this is an empty string, so the result may consist only
            // of the month and the suffix.
            CurrentSerialNumber = GetSerialNumber(dt.Year, HY);
            if (bWithMonth) {
                if (dt.Month < 7) {
                    CurrentSerialNumber += dt.Month.ToString();
                } else {
                    // The month is counted within its half-year, so it is always a single digit
                    // from 1 to 6; for example, September 2019 gives 9 - 6 = 3, and "S-R3".
                    int dt_mm = dt.Month - 6;
                    CurrentSerialNumber += dt_mm.ToString();
                }
            }
            // With TechnicalChange "A", the example becomes "S-R3/A"; null or empty adds no
            // separator.
            if (TechnicalChange != null && TechnicalChange != "") {
                CurrentSerialNumber += "/" + TechnicalChange;
            }
            return CurrentSerialNumber;
        }

        public string GetSerialNumber(int Year, int Halfyear) {
            string Result = "";
            LoadStaticList();
            // The first matching entry wins, so later duplicates from a loaded XML file are
            // ignored.
            foreach (HalfYearData i in ListOfHalfYearData) {
                if (i.Year == Year && i.Halfyear == Halfyear) {
                    Result = i.Token;
                    break;
                }
            }
            return Result;
        }

    }
}
