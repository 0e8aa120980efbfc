/*
 * Translates a 13-character type code, read by fixed column positions, into mounting, rated power,
 * operating unit, fieldbus module, motor maker and pole count, and builds such a code back from
 * those parts. IsValid runs Parse and sets the flag that GetDDFFileName checks, so IsValid must
 * succeed before a DDF file name is returned. The static PDPower table is filled by the first
 * constructor call and read by CreateTypeCode, so an instance must exist before a code is built.
 * The ident-number and type-code lookups scan semicolon-separated text files, and the instance
 * keeps header column indexes and a reader between steps of one scan. Small static tables map
 * power to input current and size to power.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace DRASATOR.DlStKit.PumpWare.Lib.KnowledgePD
{
    /// <summary>
    /// encapsulates the information of the DRASATOR system's type code
    /// </summary>
    /// <value>
    /// Column   Entry                       Values
    /// 0       Mounting                    2 (CM), 3 (WM), 5 (MM)
    /// 1-6     Rated power output          000K55 ... 045K00 (kW); L, M, N, J, I, H instead of K at column 4
    /// 7-8     Operating unit              B0/BO (Standard), BH (Basic), AH (Advanced), XX (ignore)
    /// 9       Fieldbus module             0/O (without), L (LON), P (Profibus), M (Modbus), D (DPMModul), X (ignore)
    /// 10-11   Motor                       SI, SE, SF (siemens), CA, CB (cantoni), WO (wonder), SA (drasator)
    /// 12      number of poles             2, 4, 6
    /// </value>
    public class PDTypeCode
    {
        /// <summary>
        /// Each value stands for one character in column 9; Without is written back as the digit
        /// "0".
        /// </summary>
        public enum FBModule { Without, LON, Profibus, Modbus, DPMModul, Ignore }
        /// <summary>
        /// Unknown, None and Invalid have no type code letters: GetBedieneinheit never returns them
        /// and GetTypeCodeHMI writes "" for them.
        /// </summary>
        public enum HMIType { Unknown, None, Standard, Basic, Advanced, Invalid, Ignore }
        public String TypeCode = "";
        public String Montage = "";
        public String Leistung = "";
        public HMIType Bedieneinheit = HMIType.None;
        public String MotorManufactorer = "";
        public Int32 Polzahl = 0;
        public FBModule FeldbusModul = FBModule.Without;
        /// <summary>
        /// Set only by IsValid. GetDDFFileName returns "" while it is false.
        /// </summary>
        private Boolean bValid = false;
        public Int32 Size = 0;

        /// <summary>
        /// Static and shared by all instances: maps kilowatt strings to the six-character power
        /// part of the code. It is empty until the first constructor call fills it.
        /// </summary>
        public static Dictionary<string, string> PDPower = new Dictionary<string, string>();

        /// <summary>
        /// Scan state for GetTypeCodeOrIdentNumber: the header flag and the column indexes are
        /// reset at the start of each call and filled from the header row of the table.
        /// </summary>
        private Boolean bTypeCodeHeaderDetected = false;
        private Int32 idxMaterialkurztext = -1;
        private Int32 idxMaterial = -1;
        private Int32 idxTypeCode = -1;
        private Int32 idxLocation = -1;
        private StreamReader srTypeCode = null;

        /// <summary>
        /// Stores the code without parsing it, so Valid stays false and the parsed fields keep
        /// their defaults until IsValid runs.
        /// </summary>
        public PDTypeCode(string TypeCode)
        {
            this.TypeCode = TypeCode;
            // The count check fills the table only once per process; a second fill would throw,
            // because Dictionary.Add rejects a duplicate key.
            if (PDPower.Count == 0)
            {
                PDPower.Add("0.55", "000K55");
                PDPower.Add("0.75", "000K75");
                PDPower.Add("1.1", "001K10");
                PDPower.Add("1.5", "001K50");
                PDPower.Add("2.2", "002K20");
                PDPower.Add("3", "003K00");
                PDPower.Add("4", "004K00");
                PDPower.Add("5.5", "005K50");
                PDPower.Add("7.5", "007K50");
                PDPower.Add("11", "011K00");
                PDPower.Add("15", "015K00");
                PDPower.Add("18.5", "018K50");
                PDPower.Add("22", "022K00");
                PDPower.Add("30", "030K00");
                PDPower.Add("37", "037K00");
                PDPower.Add("45", "045K00");
            }
        }

        public Boolean Valid
        {
            get { return bValid; }
        }

        /// <summary>
        /// Returns true only when the code is exactly 13 characters long and every column parses.
        /// For example, "2000K55B00SI2" gives CM, "0.55", Standard, Without, siemens and 2 poles.
        /// Any exception gives false; fields that Parse had already set before the failing column
        /// keep their new values.
        /// </summary>
        public Boolean IsValid(String TypeCode)
        {
            Boolean bOk = false;
            try
            {
                // Without this check a longer code would pass, because the parsers read only
                // columns 0 to 12 and ignore the rest.
                if ((TypeCode.Length != 13))
                    throw new System.Exception("Length error");
                this.Parse(TypeCode);
                bOk = true;
            }
            catch (System.Exception exc)
            {
            }
            bValid = bOk;
            return bOk;
        }

        /// <summary>
        /// Each getter throws on an unknown value, so the fields are set in column order up to the
        /// first bad column. TypeCode is stored last, only after all columns have parsed. Parse
        /// neither checks the length nor sets the Valid flag.
        /// </summary>
        public void Parse(String TypeCode)
        {
            Int32 iSize = 0;
            this.Montage = GetMontage(TypeCode);

            this.Leistung = PDTypeCode.GetLeistung(TypeCode, ref iSize);

            this.Bedieneinheit = PDTypeCode.GetBedieneinheit(TypeCode);

            this.MotorManufactorer = PDTypeCode.GetMotorManufactorer(TypeCode);

            this.Polzahl = PDTypeCode.GetPolzahl(TypeCode);

            this.FeldbusModul = GetFeldBusModul(TypeCode);
            this.TypeCode = TypeCode;
        }

        /// <summary>
        /// Holt anhand der übergebenen Typencode-Teile den Dateinamen der
        /// Betriebsdatendatei aus PDDDFName (z.B. "siemens_K_3000_000K55_de.trf")
        /// </summary>
        public String GetDDFFileName(String Language2Letters, String Version, String EFFCNC_CLSS, String AdditionalInfo, String RatedMotorPower)
        {
            // Both branches return the name produced by PDDDFName. The "supreme" test ignores
            // case. The supreme branch passes no efficiency class, uses RatedMotorPower as the
            // power, passes Leistung as the last argument and uses the speed instead of the pole
            // count. The other branch passes EFFCNC_CLSS and Leistung as the power.
            String DDFFileName = "";
            if (this.bValid)
            {
                if (AdditionalInfo.ToLower().Contains("supreme"))
                {
                    // Converts poles to a speed inside the field itself: 2 becomes 3000 and 4
                    // becomes 1500, while 6 stays 6. Later reads of Polzahl, including a second
                    // call here, see the speed.
                    if (this.Polzahl == 2)
                    {
                        this.Polzahl = 3000;
                    }
                    else if (this.Polzahl == 4)
                    {
                        this.Polzahl = 1500;
                    }
                    DDFFileName = PDDDFName.GetDDFFileName(this.MotorManufactorer,
                                                        "",
                                                        RatedMotorPower,
                                                        this.Polzahl.ToString(),
                                                        Language2Letters,
                                                        Version,
                                                        AdditionalInfo, //"drasator_supreme_energysaver"
                                                        this.Leistung
                                                        );
                }
                else
                {
                    DDFFileName = PDDDFName.GetDDFFileName(this.MotorManufactorer,
                                                        EFFCNC_CLSS,//"EFF1",
                                                        this.Leistung,
                                                        this.Polzahl.ToString(),
                                                        Language2Letters,
                                                        Version,
                                                        AdditionalInfo, //"drasator_supreme_energysaver"
                                                        ""
                                                        );
                }
            }
            return DDFFileName;
        }

        /// <summary>
        /// fast translation by character position functions
        /// </summary>
        /// <param name="TypeCode"></param>
        /// <returns></returns>
        public static FBModule GetFeldBusModul(String TypeCode)
        {
            FBModule feldBusModul = FBModule.Without;
            // Column 9, compared with case: both the digit "0" and the letter "O" mean Without.
            // Any other character, lower case included, throws.
            String temp = TypeCode.Substring(9, 1);
            if ((temp == "0") || (temp == "O"))
            {
                feldBusModul = FBModule.Without;
            }
            else if (temp == "L")
            {
                feldBusModul = FBModule.LON;
            }
            else if (temp == "P")
            {
                feldBusModul = FBModule.Profibus;
            }
            else if (temp == "M")
            {
                feldBusModul = FBModule.Modbus;
            }
            else if (temp == "D")
            {
                feldBusModul = FBModule.DPMModul;
            }
            else if (temp == "X")
            {
                feldBusModul = FBModule.Ignore;
            }
            else
            {
                throw new System.Exception("The method or operation is not implemented.");
            }
            return feldBusModul;
        }
        /// <summary>
        /// fast translation by character position functions
        /// </summary>
        /// <param name="fbModul"></param>
        /// <returns></returns>
        private static String GetTypeCodeFBModul(FBModule fbModul)
        {
            // Inverse of GetFeldBusModul. Without, and any value not listed, is written as the
            // digit "0", which parses back as Without.
            String temp = "";
            switch (fbModul)
            {
                case FBModule.Profibus:
                    temp = "P";
                    break;
                case FBModule.Modbus:
                    temp = "M";
                    break;
                case FBModule.DPMModul:
                    temp = "D";
                    break;
                case FBModule.LON:
                    temp = "L";
                    break;
                case FBModule.Ignore:
                    temp = "X";
                    break;
                default:
                    temp = "0";
                    break;
            }
            return temp;
        }

        public static int GetPolzahl(String TypeCode)
        {
            Int32 iPolzahl = 0;
            // Column 12; only "2", "4" and "6" are accepted, so a code shorter than 13 characters
            // throws here.
            String temp = TypeCode.Substring(12, 1);
            if (temp == "2")
            {
                iPolzahl = 2;
            }
            else if (temp == "4")
            {
                iPolzahl = 4;
            }
            else if (temp == "6")
            {
                iPolzahl = 6;
            }
            else
            {
                throw new System.Exception("Invalid Polzahl");
            }
            return iPolzahl;
        }
        public static String GetMotorManufactorer(String TypeCode)
        {
            String motorManufactorer = "";
            // Upper-cased, so "sI" is accepted as "SI"; this is the only column whose parse
            // ignores case.
            String temp = TypeCode.Substring(10, 2).ToUpper();
            if ((temp == "SI") || (temp == "SE") || (temp == "SF"))
            {
                motorManufactorer = "siemens";
            }
            else if ((temp == "CA") || (temp == "CB"))
            {
                motorManufactorer = "cantoni";
            }
            else if (temp == "WO")
            {
                motorManufactorer = "wonder";
            }
            else if (temp == "SA")
            {
                motorManufactorer = "drasator";
            }
            else
            {
                throw new System.Exception("invalid Motor");
            }
            return motorManufactorer;
        }

        /// <summary>
        /// The inverse of GetMotorManufactorer is lossy: "drasator" is written as "SI", not "SA". An
        /// unknown maker gives "", which makes the built code two characters short. Efficiency is
        /// lowered but never used to choose between SI, SE and SF.
        /// </summary>
        private static String GetTypeCodeManufacturer(String Manufacturer, String Efficiency)
        {
            String temp = "";
            // ToLower makes the name match ignore case.
            Manufacturer = Manufacturer.ToLower();
            Efficiency = Efficiency.ToLower();
            if (Manufacturer == "siemens")
            {
                temp = "SI";
            }
            else if (Manufacturer == "cantoni")
            {
                temp = "CA";
            }
            else if (Manufacturer == "wonder")
            {
                temp = "WO";
            }
            else if (Manufacturer == "drasator")
            {
                temp = "SI";
            }
            return temp;
        }

        /// <summary>
        /// i.E. returns 1LE1 for motor connection type(column index 10-11) = SE or SF
        /// </summary>
        /// <param name="TypeCode"></param>
        /// <returns></returns>
        public static String GetAdditionalData(String TypeCode)
        {
            // Reads the two-letter maker code in columns 10-11 without case. SI, CA, CB, WO and
            // any unknown code give "", and nothing is thrown for an unknown maker.
            String temp = "";
            String Manufacturer = TypeCode.Substring(10, 2).ToUpper();
            if ((Manufacturer == "SE") || (Manufacturer == "SF"))
            {
                temp = "1LE1";
            }
            else if (Manufacturer == "SA")
            {
                temp = "supreme_a";
            }
            return temp;
        }



        public static HMIType GetBedieneinheit(String TypeCode)
        {
            HMIType hmiType = HMIType.None;
            // Columns 7-8, compared with case: "B0" with a zero and "BO" with a letter O both mean
            // Standard, while "bh" throws.
            String temp = TypeCode.Substring(7, 2);
            if (temp == "AH")
            {
                hmiType = HMIType.Advanced;
            }
            else if ((temp == "BO") || (temp == "B0"))
            {
                hmiType = HMIType.Standard;
            }
            else if ((temp == "BH"))
            {
                hmiType = HMIType.Basic;
            }
            else if (temp == "XX")
            {
                hmiType = HMIType.Ignore;
            }
            else
            {
                throw new System.Exception("invalid Bedieneinheit: " + TypeCode);
            }
            return hmiType;
        }

        /// <summary>
        /// Standard is written as "B0" with a zero. None, Unknown and Invalid give "", which
        /// shortens the built code by two characters, so GetBedieneinheit would then read the wrong
        /// columns.
        /// </summary>
        public static String GetTypeCodeHMI(HMIType hmiType)
        {
            String temp = "";
            switch (hmiType)
            {
                case HMIType.Standard:
                    temp = "B0";
                    break;
                case HMIType.Basic:
                    temp = "BH";
                    break;
                case HMIType.Advanced:
                    temp = "AH";
                    break;
                case HMIType.Ignore:
                    temp = "XX";
                    break;
            }
            return temp;
        }

        /// <summary>
        /// i.E. returns "0.55" with Size=1 for the power part '000K55' (column index 1-6), "0.75" with Size=2 for '000K75';...
        /// a power part with L, M, N, J, I or H instead of K is evaluated as its K counterpart
        /// </summary>
        /// <param name="TypeCode"></param>
        /// <param name="Size"></param>
        /// <returns></returns>
        public static String GetLeistung(String TypeCode, ref int Size)
        {
            // Size counts the 16 supported powers in ascending order, from 1 for 0.55 kW to 16 for
            // 45 kW; GetPowerBySize uses the same numbering.
            String str = "";
            // The unit letter tested next is the fourth character of this six-character part.
            String temp = TypeCode.Substring(1, 6);
            //calculate Size
            if (TypeCode[4] == 'K')
            {
                if (temp == "000K55")
                {
                    str = "0.55";
                    Size = 1;
                }
                else if (temp == "000K75")
                {
                    str = "0.75";
                    Size = 2;
                }
                else if (temp == "001K10")
                {
                    str = "1.1";
                    Size = 3;
                }
                else if (temp == "001K50")
                {
                    str = "1.5";
                    Size = 4;
                }
                else if (temp == "002K20")
                {
                    str = "2.2";
                    Size = 5;
                }
                else if (temp == "003K00")
                {
                    str = "3";
                    Size = 6;
                }
                else if (temp == "004K00")
                {
                    str = "4";
                    Size = 7;
                }
                else if (temp == "005K50")
                {
                    str = "5.5";
                    Size = 8;
                }
                else if (temp == "007K50")
                {
                    str = "7.5";
                    Size = 9;
                }
                else if (temp == "011K00")
                {
                    str = "11";
                    Size = 10;
                }
                else if (temp == "015K00")
                {
                    str = "15";
                    Size = 11;
                }
                else if (temp == "018K50")
                {
                    str = "18.5";
                    Size = 12;
                }
                else if (temp == "022K00")
                {
                    str = "22";
                    Size = 13;
                }
                else if (temp == "030K00")
                {
                    str = "30";
                    Size = 14;
                }
                else if (temp == "037K00")
                {
                    str = "37";
                    Size = 15;
                }
                else if (temp == "045K00")
                {
                    str = "45";
                    Size = 16;
                }
                else
                {
                    throw new System.Exception("invalid Leistung: " + temp);
                }
            }
            else
            {
                //Other power classes are evaluated as their Kilowatt counterpart
                char[] ch = TypeCode.ToCharArray();
                ch[4] = 'K';
                String newTypeCode = new String(ch);
                int iResSize = 0;

                str = GetLeistung(newTypeCode, ref iResSize);
            }
            return str;
        }

        /// <summary>
        /// Inverse of GetLeistung. A comma is accepted as the decimal mark ("0,55" becomes "0.55"),
        /// but the key must then match a table string exactly: "3" works while "3.0" throws. It
        /// also throws while PDPower is still empty, that is, before any instance has been
        /// constructed.
        /// </summary>
        private static String GetTypeCodeLeistung(String Power)
        {
            String temp = "";
            Power = Power.Replace(',', '.');
            try
            {
                temp = PDPower[Power];
            }
            catch (System.Exception ex)
            {
                throw new System.Exception("invalid Leistung: " + Power);
            }
            return temp;
        }
        /// <summary>
        /// returns the standard motor power for the power part of the TypeCode, shifted by the power class
        /// (L, M, N, J, I, H at column index 4); falls back to GetLeistung on errors
        /// </summary>
        /// <param name="TypeCode"></param>
        /// <returns></returns>
        public static String GetMotorPower(String TypeCode)
        {
            String str = "";
            int diffSize = 0;
            // This index sits outside the try block, so a code shorter than five characters throws
            // to the caller instead of using the fallback.
            switch (TypeCode[4])
            {
                case 'L':
                    diffSize = 1;
                    break;
                case 'M':
                    diffSize = 2;
                    break;
                case 'N':
                    diffSize = 3;
                    break;
                case 'J':
                    diffSize = -1;
                    break;
                case 'I':
                    diffSize = -2;
                    break;
                case 'H':
                    diffSize = -3;
                    break;
            }
            try
            {
                //The current code only works for Kilowatt-power classes
                //So we adjust this, compute the value and apply the differential Size afterwards
                char[] ch = TypeCode.ToCharArray();
                ch[4] = 'K';
                String newTypeCode = new String(ch);
                int iResSize = 0;

                // The kilowatt value of the K counterpart is computed first. The table lookup then
                // receives it together with the shift.
                String ratedMotorPowerInhpAsKW = GetLeistung(newTypeCode, ref iResSize);
                //Dimension of motor according SAP table
                double powerValue = Lib.SAP.Motor.GetStandardMotorPowerValue(ratedMotorPowerInhpAsKW, diffSize);
                str = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.DoubleToString(powerValue, 2);
            }
            catch (System.Exception exc)
            {
                // Fallback: GetLeistung evaluates the K counterpart again, so the result is the
                // unshifted kilowatt string. If that also throws, the exception reaches the
                // caller.
                int iSize = 0;
                str = GetLeistung(TypeCode, ref iSize);
            }
            return str;
        }

        public static String GetMontage(String TypeCode)
        {
            String montage = "";
            // Column 0 must be "2", "3" or "5"; anything else, lower-case letters included,
            // throws.
            String firstChar = TypeCode.Substring(0, 1);
            switch (firstChar)
            {
                case "2":
                    montage = "CM";
                    break;
                case "3":
                    montage = "WM";
                    break;
                case "5":
                    montage = "MM";
                    break;
                default:
                    throw new System.Exception("invalid Montage");
            }
            return montage;
        }

        /// <summary>
        /// Holt anhand des Typencodes aus einer Spezifikationsdatei die Identnummer
        /// </summary>
        /// <example>
        /// ** IdentNummer.cfg **
        /// 10083141;A3K50sN;sI;1LE1;1LA;standard
        /// 10083142;A3K50sN;sI;1LE1;1LA;std_Plus
        /// 10083133;A3K50sN;sI;1LE1;1LA;std_High
        /// 10138171;A3K50sB;sI;1LE1;1LA;standard
        /// 10138172;A3K50sB;sI;1LE1;1LA;std_Plus
        /// 10138173;A3K50sB;sI;1LE1;1LA;std_High
        /// 10968895;DA65-200/151A;sI;1LE1;1LA;HCH_Motor_standard_IE2_400V_50_Hz
        /// 10985265;DA65-200/151A;sE;1LE1;1LA;HCH_Motor_efficient_IE3_400V_50_Hz
        /// 10970680;DA65-200/151A;sF;1LG4;1LA;HCH_Motor_premiumefficient_IE4_400V_50_Hz
        /// </example>
        /// <param name="TypeCode"></param>
        /// <param name="IdentNumberFile"></param>
        /// <returns></returns>
        public String GetIdentNumber(String TypeCode, String IdentNumberFile, ref String DRASATORSpecificInfo)
        {
            // Scans the file line by line and returns the ident number of the first matching line.
            // With no match the result is "".
            String IdentNumber = "";
            StreamReader oSr = null;
            try
            {
                oSr = File.OpenText(IdentNumberFile);
                if (oSr != null)
                {
                    while ((oSr.Peek() >= 0))
                    {
                        string p_Zeile = oSr.ReadLine();
                        String[] Spalten = p_Zeile.Split(';');
                        // DRASATORSpecificInfo is written only by the matching line, so without a
                        // match it keeps the caller's value.
                        IdentNumber = GetIdentNumber(TypeCode, Spalten, ref DRASATORSpecificInfo);
                        //'IdentNumber' found in current line of table. Skip the remainder of the table
                        if (IdentNumber != "")
                            break;
                    }
                    // Any exception, including a missing file, gives "" and leaves
                    // DRASATORSpecificInfo untouched.
                    oSr.Close();
                    oSr = null;
                }
            }
            catch (System.Exception exc)
            {
                if (oSr != null)
                    oSr.Close();
            }
            return IdentNumber;
        }

        /// <summary>
        /// Only lines with exactly six fields are considered. The key joins fields 1, 2 and 4, so
        /// field 3 is ignored: the line "10083141;A3K50sN;sI;1LE1;1LA;standard" gives
        /// "A3K50sNsI1LA", which matches the type code "a3k50snsi1la" because the comparison
        /// ignores case.
        /// </summary>
        public String GetIdentNumber(String TypeCode, String[] arrIdentNumberFileLine, ref String DRASATORSpecificInfo)
        {
            String IdentNumber = "";
            if (arrIdentNumberFileLine.Length == 6)
            {
                String typeCodeIdentNumberLine = arrIdentNumberFileLine[1] + arrIdentNumberFileLine[2] + arrIdentNumberFileLine[4];
                if (TypeCode.ToLower() == typeCodeIdentNumberLine.ToLower())
                {
                    IdentNumber = arrIdentNumberFileLine[0]; //9999999999
                    DRASATORSpecificInfo = arrIdentNumberFileLine[5]; //NamePrefix std_Plus
                }
            }
            return IdentNumber;
        }

        /// <summary>
        /// Scans a semicolon table whose header row names the Material or Objekt, Materialkurztext
        /// or Bezeichnung, Werk and Abmessung columns. Only rows whose Werk equals Location take
        /// part. A given ident number is tried before the type code: a hit on the material returns
        /// the Abmessung cell, and a hit on the Abmessung cell returns the material. If nothing is
        /// found, the code is taken from the short text. Any exception, such as a missing file or a
        /// row shorter than a column index, gives "" and clears Materialkurztext.
        /// </summary>
        public String GetTypeCodeOrIdentNumber(string IdentNummer, string TypeCode, string FileName, string Location, ref string Materialkurztext)
        {
            string typeCode = "";

            try
            {
                this.bTypeCodeHeaderDetected = false;
                this.idxMaterialkurztext = -1;
                this.idxMaterial = -1;
                this.idxTypeCode = -1;
                this.idxLocation = -1;
                if (this.srTypeCode == null)
                {
                    this.srTypeCode = File.OpenText(FileName);
                }
                else
                {
                    this.srTypeCode.BaseStream.Seek(0, SeekOrigin.Begin);
                }
                if (srTypeCode != null)
                {
                    while ((srTypeCode.Peek() >= 0))
                    {
                        string temp = srTypeCode.ReadLine();
                        String[] arrTemp = temp.Split(';');
                        // The header flag and column indexes are reset at the start of each call,
                        // so every file is read with the indexes of its own header.
                        if (!this.bTypeCodeHeaderDetected)
                        {
                            //Ignore the first lines of the table until the header is detected.
                            for (int i = 0; i < arrTemp.Length; i++)
                            {
                                if ((arrTemp[i] == "Material") || (arrTemp[i] == "Objekt"))
                                {
                                    this.idxMaterial = i;
                                }
                                else if ((arrTemp[i] == "Materialkurztext") || (arrTemp[i] == "Bezeichnung"))
                                {
                                    this.idxMaterialkurztext = i;
                                }
                                else if ((arrTemp[i] == "Werk"))
                                {
                                    this.idxLocation = i;
                                }
                                else if ((arrTemp[i].Contains("Abmessung")))
                                {
                                    this.idxTypeCode = i;
                                }
                            }
                            // Indexes accumulate over the rows read so far: once all four have
                            // been found, even across several rows, the next row counts as data.
                            if (this.idxMaterialkurztext != -1 && this.idxTypeCode != -1 && this.idxLocation != -1 && this.idxMaterial != -1)
                            {
                                this.bTypeCodeHeaderDetected = true;
                            }
                        }
                        else
                        {
                            //The TypecodeHeader is detected
                            if (this.bTypeCodeHeaderDetected)
                            {
                                //Now read the file
                                if (Location == arrTemp[this.idxLocation]) //Find location
                                {
                                    // Equality or Contains both count as a match, so an ident
                                    // number that holds the material cell as a substring matches,
                                    // and an empty material cell matches any non-empty ident
                                    // number.
                                    if (IdentNummer.Length > 0 &&
                                        (IdentNummer == arrTemp[this.idxMaterial] //vollstaendige Uebereinstimmung gefunden
                                        || IdentNummer.Contains(arrTemp[this.idxMaterial])) // oder IdentNummer teilweise übereinstimmt
                                        ) //Find IdentNumber
                                    {
                                        typeCode = arrTemp[this.idxTypeCode];
                                        Materialkurztext = arrTemp[this.idxMaterialkurztext];
                                        break;
                                    }
                                    else if (TypeCode.Length > 0 &&
                                        (TypeCode == arrTemp[this.idxTypeCode] //vollstaendige Uebereinstimmung gefunden
                                        || TypeCode.Contains(arrTemp[this.idxTypeCode])) // oder TypeCode teilweise übereinstimmt
                                        ) //Find TypeCode
                                    {
                                        typeCode = arrTemp[this.idxMaterial];
                                        Materialkurztext = arrTemp[this.idxMaterialkurztext];
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    // The reader is closed and set to null after every successful pass, so the
                    // next call reopens the file. When an exception skips this line, the catch
                    // below closes it.
                    srTypeCode.Close();
                    this.srTypeCode = null;

                    //Get TypeCode from Materialkurztext
                    if (typeCode == "")
                    {
                        String TempText = Materialkurztext.ToLower();
                        if (TempText.Contains("pump"))
                        {
                            TempText = TempText.Replace("pump", "");
                            TempText = TempText.Replace("drive", "");
                            TempText = TempText.Trim();
                            typeCode = TempText.ToUpper();
                        }
                    }
                }
            }
            catch
            {
                // Closes the reader that the success path did not reach, so a later call opens the
                // file again.
                if (this.srTypeCode != null)
                {
                    this.srTypeCode.Close();
                    this.srTypeCode = null;
                }
                typeCode = "";
                Materialkurztext = "";
            }
            return typeCode;
        }

        /// <summary>
        /// Looks up the input current by exact double equality: 7.5 gives 17.3, while any power not
        /// listed, such as 7.4, gives 0.0. The table is rebuilt on each call.
        /// </summary>
        public static double GetInputCurrentByPower(double RatedPower)
        {
            double inputCurrent = 0.0;
            Dictionary<double, double> temp = new Dictionary<double, double>();
            temp.Add(0.55, 1.9);
            temp.Add(0.75, 2.6);
            temp.Add(1.1, 3.7);
            temp.Add(1.5, 5.0);
            temp.Add(2.2, 6.3);
            temp.Add(3.0, 8.5);
            temp.Add(4.0, 10.5);
            temp.Add(5.5, 13.7);
            temp.Add(7.5, 17.3);
            temp.Add(11.0, 26.5);
            temp.Add(15.0, 32.6);
            temp.Add(18.5, 41.0);
            temp.Add(22.0, 47.3);
            temp.Add(30.0, 68.3);
            temp.Add(37.0, 84.0);
            temp.Add(45.0, 97.7);

            foreach (KeyValuePair<double, double> kvp in temp)
            {
                if (RatedPower == kvp.Key)
                {
                    inputCurrent = kvp.Value;
                    break;
                }
            }   
            return inputCurrent;
        }

        /// <summary>
        /// Inverse of the Size numbering from GetLeistung: 10 gives 11.0 and 16 gives 45.0. Sizes
        /// outside 1 to 16 give 0.0.
        /// </summary>
        public static Double GetPowerBySize(int Size)
        {
            double standardSize = 0.0;

            Dictionary<double, int> temp = new Dictionary<double, int>();
            temp.Add(0.55, 1);
            temp.Add(0.75, 2);
            temp.Add(1.1, 3);
            temp.Add(1.5, 4);
            temp.Add(2.2, 5);
            temp.Add(3.0, 6);
            temp.Add(4.0, 7);
            temp.Add(5.5, 8);
            temp.Add(7.5, 9);
            temp.Add(11.0, 10);
            temp.Add(15.0, 11);
            temp.Add(18.5, 12);
            temp.Add(22.0, 13);
            temp.Add(30.0, 14);
            temp.Add(37.0, 15);
            temp.Add(45.0, 16);
            foreach (KeyValuePair<double, int> kvp in temp)
            {
                if (Size == kvp.Value)
                {
                    standardSize = kvp.Key;
                    break;
                };
            }
            return standardSize;
        }

        /// <summary>
        /// Joins the parts in column order. Montage is added unchanged, so it must already be the
        /// column-0 digit. For example, ("2", "0,55", Standard, Without, 2, "siemens", "") gives
        /// "2000K55B00SI2", 13 characters long. A pole count such as 3000 or an empty HMI or maker
        /// part changes the length of the result.
        /// </summary>
        public static String CreateTypeCode(String Montage, String Power, HMIType hmiType,
            FBModule fbModul, Int32 NumberOfPoles, String Manufacturer, String Efficiency)
        {
            String temp = "";
            temp += Montage;
            temp += GetTypeCodeLeistung(Power);
            temp += PDTypeCode.GetTypeCodeHMI(hmiType);
            temp += GetTypeCodeFBModul(fbModul);
            temp += PDTypeCode.GetTypeCodeManufacturer(Manufacturer, Efficiency);
            temp += NumberOfPoles.ToString();
            return temp;
        }
        /// <summary>
        /// Closes a reader that is still held when the object is collected.
        /// </summary>
        ~PDTypeCode()
        {
            if (this.srTypeCode != null)
            {
                this.srTypeCode.Close();
            }
        }
    }
}
