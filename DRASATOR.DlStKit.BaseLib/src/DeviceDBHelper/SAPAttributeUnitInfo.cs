/*
 * Keeps a static table of attribute rows, each with a name, a type code, a unit code, a length, a
 * decimal count and a group, and uses it to bring an incoming attribute value into the table's
 * unit. CreateSAPList fills SAPAttributeUnitInfoList with fixed rows and then marks FLD_VRNT for a
 * range check. ConvertValue must run only after that, because it finds each row through
 * GetSAPAttributeUnitInfo and returns -1 for every attribute while the list is empty. ConvertValue
 * then passes the value through when the units agree, divides by 1000 when the row says MM but the
 * caller says M, and otherwise reports a mismatch with code 1. The list is static state shared by
 * every caller, and each CreateSAPList call appends to it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

using DRASATOR.DlStKit.BaseLib.Converter;

namespace DRASATOR.DlStKit.BaseLib.DeviceDBHelper
{
    //Info f端r jedes Attribut aus der Merkmalliste von SAP. Wird ben旦tigt um ggf. die Einheiten umzurechnen
    //    Achtung: Die Table in der Materialliste ist immer im Kopf des Dokuments direkt unter dem Komma-Trenner

    /// <summary>
    /// Extra handling of an attribute's value in ConvertValue.
    /// </summary>
    public enum SAPAttributeUnitInfo_SpecType
    {
        /// <summary>
        /// Default for every row. The six-argument constructor and the parameterless one both leave
        /// a row here, and CreateSAPList changes only FLD_VRNT. With this value, a unit mismatch
        /// outside the MM/M pair hands the caller's text back unchanged, with the row's unit and
        /// return code 1.
        /// </summary>
        ST_Void = 0,
        /// <summary>
        /// On a unit mismatch, the value is parsed as a number. Below 0, or 65535 and above,
        /// ConvertedValue becomes "0". From 0 up to just under 65535, ConvertedValue keeps whatever
        /// text the caller passed in, so 0 itself is never replaced. CreateSAPList sets this flag
        /// only on FLD_VRNT.
        /// </summary>
        ST_NumberInStringGreaterZero = 1
    }

    /// <summary>
    /// One row of the attribute table, plus the static table, lookup and conversion built on it.
    /// Instances are marked Serializable and implement ISerializable, but GetObjectData throws. Any
    /// formatter that goes through ISerializable therefore fails on them. XmlSerializer ignores
    /// ISerializable, uses the public parameterless constructor and writes the public properties,
    /// with Unit as an XML attribute and the others as elements.
    /// </summary>
    [Serializable]
    public class SAPAttributeUnitInfo : ISerializable
    {
        //Attribut Name
        public string AttributeName 
        {
            // Plain field access. GetSAPAttributeUnitInfo and CreateSAPList read and write
            // mAttributeName directly, not through this property. Any check or normalisation added
            // to this getter or setter would therefore not affect lookups.
            get
            {
                return mAttributeName;
            }
            set
            {
                mAttributeName = value;
            }
        }

        //Type
        public string Type
        {
            // Holds the type code exactly as given, such as "NUM" or "CHAR". ConvertValue never
            // reads it, so a CHAR row and a NUM row with the same unit code go through the same
            // branches.
            get
            {
                return mType;
            }
            set
            {
                mType = value;
            }
        }

        //Unit
        [System.Xml.Serialization.XmlAttribute]
        public string Unit
        {
            // ConvertValue compares this code with the caller's unit after uppercasing only the
            // caller's side. A stored code therefore matches only if it is already uppercase or
            // has no letters at all. Every row CreateSAPList adds uses uppercase letters, digits,
            // "%" or the empty string.
            get
            {
                return mUnit;
            }
            set
            {
                mUnit = value;
            }
        }

        //PLength
        public string PLength
        {
            // Stored as text with a leading zero, such as "07" or "30", not as a number. Code that
            // needs the numeric length must parse it first, and "07" and "7" are different
            // strings.
            get
            {
                return mPLength;
            }
            set
            {
                mPLength = value;
            }
        }

        //PDecimals
        public string PDecimals
        {
            // Also text, such as "00", "02" or "06". ConvertValue does not read it. The decimals
            // in a converted value come from counting decimals on the caller's text, not from this
            // field.
            get
            {
                return mPDecimals;
            }
            set
            {
                mPDecimals = value;
            }
        }

        public string Group
        {
            // Group code of the row, for example "PLM_KONF" or "BETRRE". ES_GROSSWEIGHT and
            // ES_WEIGHT carry an empty group. Neither the lookup nor the conversion filters on it.
            get
            {
                return mGroup;
            }
            set
            {
                mGroup = value;
            }
        }

        public SAPAttributeUnitInfo_SpecType SpecType
        {
            // CreateSAPList sets this to ST_NumberInStringGreaterZero for FLD_VRNT after all rows
            // exist. ConvertValue reads it only when the units differ and the MM/M pair does not
            // apply, so on a unit match the flag has no effect.
            get
            {
                return mSpecType;
            }
            set
            {
                mSpecType = value;
            }
        }



        /// <summary>
        /// The initializers give an instance built with the parameterless constructor empty strings
        /// instead of nulls, for example one that XmlSerializer creates before filling in only the
        /// values the XML contains. The six-argument constructor overwrites all six, with nulls if
        /// nulls are passed.
        /// </summary>
        private string mAttributeName = "";
        private string mType = "";
        private string mUnit = "";
        private string mPLength = "";
        private string mPDecimals = "";
        private string mGroup = "";
        /// <summary>
        /// Matches the enum's zero value, so a freshly built row and a row read from XML without a
        /// SpecType element both end up as ST_Void.
        /// </summary>
        private SAPAttributeUnitInfo_SpecType mSpecType = SAPAttributeUnitInfo_SpecType.ST_Void;

        /// <summary>
        /// Needed by XmlSerializer, which creates instances through a public parameterless
        /// constructor. The field initializers supply the empty defaults.
        /// </summary>
        public SAPAttributeUnitInfo()
        {
        }
        /// <summary>
        /// Copies the six values unchanged. It does not trim, uppercase or check them, so the exact
        /// strings passed here are what the lookup and the unit comparison work with. SpecType
        /// stays ST_Void.
        /// </summary>
        public SAPAttributeUnitInfo(string AttributeName, string Type, string Unit, string PLength, string PDecimals, string Group)
        {
            // GetSAPAttributeUnitInfo compares this with ==, which is ordinal. Letter case and any
            // spaces must therefore equal what callers later send as Attribute.
            this.mAttributeName = AttributeName;
            this.mType = Type;
            // Not uppercased here. A code stored with lowercase letters would never equal the
            // caller's uppercased unit, so every call for that row would return 1.
            this.mUnit = Unit;
            this.mPLength = PLength;
            this.mPDecimals = PDecimals;
            this.mGroup = Group;
        }




        /// <summary>
        /// Looks up Attribute, writes the value to use into ConvertedValue and its unit into
        /// ConvertedValueUnit, and returns a state code. The code is 0 when the value was taken
        /// over or converted, 1 when the units differ and no conversion applies, -1 when the
        /// attribute is not in the table (including before CreateSAPList has run), and -2 when the
        /// MM/M conversion threw. ConvertedValue is written only on some paths and otherwise keeps
        /// the caller's text, so callers should check the code first.
        /// </summary>
        public static int ConvertValue(string Attribute, string Unit, string Value, ref string ConvertedValue, ref string ConvertedValueUnit)
        {
            // Stays -1 when the lookup below finds nothing. The method then returns without
            // touching Unit or ConvertedValue.
            int ReturnStateCode = -1;
            // Counted on the caller's text before the VANE_CNT substitution and before any
            // parsing. Only the MM/M branch uses it, yet it is computed even for attributes that
            // turn out to be unknown.
            int decPlaces = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.GetNumberOfDecimalPlaces(Value);
            // Cleared early so that the paths which set no unit report an empty unit rather than
            // what the caller passed in. These are -1, -2 and the range-checked branch.
            ConvertedValueUnit = "";

            // Exact, case-sensitive name match. For example, "vane_cnt" is not found, and the call
            // returns -1 with ConvertedValueUnit empty.
            SAPAttributeUnitInfo SAPInfo = GetSAPAttributeUnitInfo(Attribute);
            if (SAPInfo != null)
            {
                // VANE_CNT only: the exact text "0" is replaced by "6" before the unit comparison,
                // so every later branch sees "6". Other spellings of zero, such as "0.0" or " 0",
                // are left as they are.
                if (Attribute.ToUpper() == "VANE_CNT")
                {
                    if (Value == "0")
                    {
                        Value = "6";
                    }
                }
                // Uppercasing lets "mm" or "Mm" equal the stored "MM". A null Unit throws a
                // NullReferenceException here. That happens only once the attribute was found; for
                // unknown attributes the method has already skipped this block and returns -1.
                Unit = Unit.ToUpper();

                // Equal units mean no conversion, and that includes two empty strings. A CHAR row
                // with unit "" called with unit "" returns code 0, the value unchanged and an
                // empty ConvertedValueUnit.
                if (Unit == SAPInfo.mUnit)
                {
                    //Die Einheiten st旦nde schon richtig, also 端bergebe ich einfach das Orginal
                    ConvertedValueUnit = SAPInfo.mUnit;
                    // For VANE_CNT this may already be the substituted "6". Otherwise it is the
                    // caller's text exactly, with no parsing, rounding to PDecimals or trimming.
                    ConvertedValue = Value;
                    ReturnStateCode = 0;
                }
                else
                {
                    // The only converted pair: the row says MM and the caller says M in any letter
                    // case. The reverse is not converted. A row with unit M, such as DSCHRG_HEAD,
                    // called with "mm" falls to the else branch and returns the text unchanged
                    // with code 1.
                    if ((SAPInfo.mUnit == "MM") && (Unit == "M"))
                    {
                        //Die Einheiten stehen jetzt falsch, da sie im Download im Merkmalwert als "m" und im Merkblatt als "mm" drin stehen.
                        //Welches eine Umrechnung von Faktor 1000 zur Folge hat

                        //Re-Umrechnung
                        try
                        {
                            double ConvValue = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(Value);
                            ConvValue /= 1000;
                            // decPlaces was counted on the incoming text, not on the quotient. The
                            // division by 1000 adds three decimal places to it.
                            ConvertedValue = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.DoubleToString(ConvValue, decPlaces + 3);

                            // Reached only after DoubleToString returned. A failure therefore
                            // never leaves code 0 with a half-written ConvertedValue.
                            ReturnStateCode = 0;
                            // Reports the caller's uppercased "M", not the row's "MM". On success,
                            // ConvertedValueUnit therefore differs from the table unit even though
                            // the value now fits it.
                            ConvertedValueUnit = Unit;
                        }
                        catch
                        {
                            // Any exception from parsing or formatting lands here. ConvertedValue
                            // keeps the caller's text, and ConvertedValueUnit stays empty from the
                            // reset at the top.
                            ReturnStateCode = -2;
                        }
                    }
                    else
                    {
                        // Set before the SpecType test, so both sub-branches return 1. That
                        // includes the plain one, which still hands back a value and a unit.
                        ReturnStateCode = 1;
                        // Only FLD_VRNT carries this flag in the table. Its row has an empty unit,
                        // so this test runs only when the caller sends a non-empty unit; an empty
                        // one would have matched above.
                        if (SAPInfo.mSpecType == SAPAttributeUnitInfo_SpecType.ST_NumberInStringGreaterZero)
                        {
                            double ValueDouble = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(Value);
                            // Example: "-1" gives "0", and "65535" gives "0". "0" and "12" pass
                            // both tests and leave ConvertedValue exactly as the caller passed it,
                            // with ConvertedValueUnit still empty.
                            if (ValueDouble < 0d)
                            {
                                ConvertedValue = "0";
                            }
                            else if (ValueDouble >= 65535d)
                            {
                                ConvertedValue = "0";
                            }
                        }
                        else
                        {
                            // Plain mismatch: the text comes back as sent, labelled with the row's
                            // unit, and the return code is 1. A caller that ignores the code would
                            // read the value as if it were already in the table's unit.
                            ConvertedValue = Value;
                            ConvertedValueUnit = SAPInfo.mUnit;
                        }
                    }
                }
            }
            return ReturnStateCode;
        }

        /// <summary>
        /// Scans the list from the start in insertion order and returns the first row whose name is
        /// ordinally equal to Attribute. It returns null when nothing matches or the list is empty.
        /// Because the first match wins, a row appended later under an existing name is never
        /// returned, and that includes the copies left by a second CreateSAPList call.
        /// </summary>
        private static SAPAttributeUnitInfo GetSAPAttributeUnitInfo(string Attribute)
        {
            // Each call walks the list from the start, so the cost grows with the number of rows.
            // ConvertValue makes one such scan per call.
            foreach (SAPAttributeUnitInfo info in SAPAttributeUnitInfoList)
            {
                // String == is ordinal and accepts nulls. A null Attribute therefore matches only
                // a row whose name is null and otherwise leads to a null result.
                if (info.mAttributeName == Attribute)
                {
                    return info;
                }
            }
            // Callers treat null as "unknown attribute". ConvertValue turns it into -1, and
            // CreateSAPList skips setting the flag.
            return null;
        }


        /// <summary>
        /// Shared by every caller and empty until CreateSAPList runs. The list is public and can be
        /// changed from outside, so rows added or removed elsewhere take part in lookups too. Rows
        /// are found by scanning in list order, not through any index.
        /// </summary>
        public static List<SAPAttributeUnitInfo> SAPAttributeUnitInfoList = new List<SAPAttributeUnitInfo>();


        /// <summary>
        /// Appends the fixed rows in the order below, then gives FLD_VRNT the range-check flag, and
        /// returns the list's total Count. Nothing clears the list first, so a second call appends
        /// a second copy of every row. The count doubles, lookups keep finding the first copies,
        /// and the flag step finds the first FLD_VRNT again, leaving the new copy at ST_Void.
        /// </summary>
        public static int CreateSAPList()
        {


            // Constructor arguments in order: name, type code, unit code, length, decimals, group.
            // The name must match callers' Attribute text exactly, and the unit must be uppercase
            // to ever equal the caller's uppercased unit.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("ALTTD_ABV_SEA_LVL", "NUM","M", "07","02", "PLM_KONF")); // Altitude above Sea Level Max [M]
            // A caller sending this value with unit "gc" matches after uppercasing and gets code
            // 0. Any other unit text gives code 1 with the text unchanged and unit "GC".
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("AMBNT_TMPRTR_MAX", "NUM","GC", "05","02", "PLM_KONF")); // Ambient Temperature Max. [째C]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("AMBNT_TMPRTR_MIN", "NUM","GC", "10","02", "PLM_KONF")); // Ambient Temperature Min. [째C]
            // CHAR rows carry an empty unit code. With an empty caller unit they pass through with
            // code 0. With any non-empty unit they come back unchanged with code 1 and an empty
            // ConvertedValueUnit.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("ANSTRICHVERPACKUNGSCHILDER", "CHAR","", "30","00", "ANSTLI")); // Anstrichliste
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("ANTI_TWST_DVC", "CHAR","", "01","00", "PLM_KONF")); // Rotationsschutz
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("ANTRIEB", "CHAR","", "30","00", "ZUBELI")); // Flanschinhalt
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("ANTRIEBZUBEHOER", "CHAR","", "30","00", "ZUBELI")); // Flanschzubehoer
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("AUSFUEHRUNGPUMPE", "CHAR","", "30","00", "AUSFLI")); // Ausfuhrung Pumpe
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("AXL_FXTN", "CHAR","", "01","00", "PLM_KONF")); // Axial Fixation
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("BETRIEBSDATEN", "CHAR","", "30","00", "BETRLI")); // Betriebsdaten
            // Lengths differ from row to row ("07" here, "30" for many CHAR rows). ConvertValue
            // never checks or cuts a value against them.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("BRNG_LBRCTN_MTRSD", "CHAR","", "07","00", "PLM_KONF")); // lubrication method
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("BSNSS_TYPE", "CHAR","", "01","00", "PLM_KONF")); // Business type
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("BSPLT_DRN", "CHAR","", "30","00", "PLM_KONF")); // Grundplatte Entwaesserung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("BSPLT_SIZE", "CHAR","", "30","00", "PLM_KONF")); // Grundplatte: Abmessungen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("BSPLT_TYPE", "CHAR","", "30","00", "PLM_KONF")); // Grundplatte: Typ
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CMPNNT_DSCRPTN", "CHAR","", "30","00", "PLM_KONF")); // Baugrp. Bezeichnung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CMPNNT_FNCTN", "CHAR","", "03","00", "PLM_KONF")); // Baugruppenfunktion
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CMPNNT_PRDCT_LINE", "CHAR","", "04","00", "PLM_KONF")); // production line
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CMPNNT_SIZE", "CHAR","", "20","00", "PLM_KONF")); // Baugruppenabmessungen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CNDNST_DRN_MTR", "CHAR","", "01","00", "PLM_KONF")); // Condensation Drainage with Motor
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CNNCTN_SIZE_DN1", "CHAR","", "08","00", "PLM_KONF")); // Baugruppenabmessungen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CNNCTN_SIZE_DN2", "CHAR","", "08","00", "PLM_KONF")); // Baugruppenabmessungen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CNNCTN_STNDRD_DN1", "CHAR","", "30","00", "PLM_KONF")); // Sauganschlussflansch Norm
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CNNCTN_STNDRD_DN2", "CHAR","", "30","00", "PLM_KONF")); // suction connection standard
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CPLNG_ATEX", "CHAR","", "01","00", "PLM_KONF")); // Kupplung: Ex-Schutz
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CPLNG_GRD_ATEX", "CHAR","", "01","00", "PLM_KONF")); // coupling guard Atex protected
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CPLNG_GRD_NMNL_SIZE", "CHAR","", "30","00", "PLM_KONF")); // coupling guard nominal size
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CPLNG_GRD_TYPE", "CHAR","", "30","00", "PLM_KONF")); // coupling guard type
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CPLNG_MNFCTRR", "CHAR","", "30","00", "PLM_KONF")); // Kupplung: Hersteller
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CPLNG_NMNL_SIZE", "CHAR","", "30","00", "PLM_KONF")); // Kupplung: Baugrosse
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CPLNG_TYPE", "CHAR","", "30","00", "PLM_KONF")); // Kupplung: Typ
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CRDRDG_SLNG", "CHAR","", "01","00", "PLM_KONF")); // Zylinderringdichtung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CRRNT_TYPE", "CHAR","", "30","00", "PLM_KONF")); // Current type
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CTNG_QLT_FNL", "CHAR","", "30","00", "PLM_KONF")); // Beschichtungszustand Endzustand
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CTNG_QLT_INTRMDT", "CHAR","", "30","00", "PLM_KONF")); // Beschichtungszustand Zwischenzustand
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CTNG_QLT_PRMR", "CHAR","", "30","00", "PLM_KONF")); // Beschichtungszustand Grundierung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CTNG_TEST", "CHAR","", "01","00", "PLM_KONF")); // Beschichtungstest
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CTNG_TEST_STNDRD", "CHAR","", "30","00", "PLM_KONF")); // Beschichtungstest-Norm
            // Decimals "00" do not round anything. On a unit match, ConvertValue passes the
            // caller's text through as it is, so "12.5" stays "12.5".
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CTNG_THCKNSS_1ST", "NUM","MIM", "15","00", "PLM_KONF")); // Schichtdicke Grun[micro]m
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CTNG_THCKNSS_2ND", "NUM","MIM", "15","00", "PLM_KONF")); // Schichtdicke Zwischen[micro]m
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CTNG_THCKNSS_FNL", "NUM","MIM", "15","00", "PLM_KONF")); // Schichtdicke Deck[micro]m
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("CTNG_THCKNSS_SUM", "NUM","MIM", "15","00", "PLM_KONF")); // Schichtdicke System[micro]m
            // The unit code "B34" contains digits. Uppercasing leaves digits alone, so a caller's
            // "b34" equals it and gets code 0.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DICHTE", "NUM","B34", "15","06", "BETRRE")); // Dichte
            // Entries with unit "MM" are the only ones the metre conversion in ConvertValue
            // applies to. The others are DRUCK_DN, FREE_PSSG, HDRLC_IMPLLR_DMTR, PP_DELTA_H,
            // PP_ETA_H1, PP_LFRD_*, PP_MOT_H1, PUMP_DMNSN_H2, DRASATOR_DELTA_Z and SAUG_DN.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DMTR_DN1", "NUM","MM", "08","02", "PLM")); // dichtung welle
            // A caller value "80" in "M" becomes 80 / 1000 = 0.08. It is written with the decimal
            // count of "80" plus three and reported with unit "M" and code 0.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DMTR_DN2", "NUM","MM", "10","02", "PLM")); // Drehdurchmesser im Stopfbuchsenbereich Stopfbuchsenbereich (oder )
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DMTR_OUTLT_1M1", "NUM","MM", "10","02", "PLM")); // Drehdurchmesser im Stopfbuchsenbereich Deck (oder )
            // Not an MM row. A value in "M", or in any unit other than "KGV" in some letter case,
            // returns code 1 unchanged; the divide-by-1000 path is tied to the exact pair MM and
            // M.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DNSTY_PMPD_LQD", "NUM","KGV", "14","04", "PLM_KONF")); // τN
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DREHRI_AS", "CHAR","", "30","00", "AUSFRE")); // Drehrichtung
            // Unit "PMI". A caller unit that differs from it in anything but letter case gets no
            // conversion, only code 1.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DREHZAHL", "NUM","PMI", "15","06", "BETRRE")); // Drehzahl
            // The group "AUSFLI" and the six stored decimals make no difference: the unit code
            // alone puts this row in the MM/M conversion, just like the PLM rows.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DRUCK_DN", "NUM","MM", "15","06", "AUSFLI")); // Druckstutzen DN
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DRV_CNCPT", "CHAR","", "03","00", "PLM_KONF")); // Drive Concept
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DRV_DMNSNNG", "CHAR","", "03","00", "PLM_KONF")); // Drive Dimensioning
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DRV_STNDRD", "CHAR","", "30","00", "PLM_KONF")); // Antriebsnorm
            // MQH rows only ever pass through or return 1. Any caller spelling other than "MQH" in
            // some letter case is not converted.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_FLOW", "NUM","MQH", "12","02", "PLM_KONF")); // Pressure [M Q H]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_FLOW_MAX", "NUM","MQH", "12","02", "PLM")); // Pressure Max [M Q H]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_FLOW_MIN", "NUM","MQH", "12","02", "PLM_KONF")); // Volume Flow Min. [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_FLOW_OPT", "NUM","MQH", "14","04", "PLM")); // Q/Qopt
            // A CHAR row with an empty unit code, like the other CHAR rows. Its stored text is
            // never interpreted by ConvertValue.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_FLOW_UNIT", "CHAR","", "08","00", "PLM_KONF")); // Unit of flow
            // A NUM row with an empty unit code. Only an empty caller unit gives code 0 here. "M",
            // for example, gives 1, because the MM/M conversion needs "MM" on the row side.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_FLOW_WO_UNIT", "NUM","", "12","02", "PLM_KONF")); // Volume flow OpPnt P080 w/o Unit
            // M rows are the target side of the conversion for MM rows but get none themselves. A
            // caller sending "mm" for DSCHRG_HEAD receives the text unchanged, unit "M" and code
            // 1.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_HEAD", "NUM","M", "12","02", "PLM_KONF")); // Disharge Head 1 [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_HEAD_0", "NUM","M", "12","02", "PLM_KONF")); // Disharge Head 1 [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_HEAD_1", "NUM","M", "12","02", "PLM_KONF")); // Disharge Head 1 [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_HEAD_2", "NUM","M", "12","02", "PLM_KONF")); // Disharge Head 2 [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_HEAD_3", "NUM","M", "12","02", "PLM_KONF")); // Disharge Head 3 [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_HEAD_4", "NUM","M", "12","02", "PLM_KONF")); // Disharge Head 4 [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_HEAD_5", "NUM","M", "12","02", "PLM_KONF")); // Disharge Head 5 [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_HEAD_6", "NUM","M", "12","02", "PLM_KONF")); // Disharge Head 6 [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_HEAD_OPT", "NUM","M", "12","02", "PLM_KONF")); // Hopt
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_HEAD_OUTLT", "NUM","M", "12","02", "PLM_KONF")); // Discharge connection head statutory minimum (0.5 x velocity head + 1.5 x loss head suction casing)
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_HEAD_UNIT", "CHAR","", "02","00", "PLM_KONF")); // [DEG C]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSCHRG_HEAD_WO_UNIT", "NUM","", "12","02", "PLM_KONF")); // Disharge Head [H1/H2/H/HHYD] w/o Unit
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DSTNTN_CNTR", "CHAR","", "03","00", "PLM_KONF")); // Distanzrohr
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("EFFCNC_CLSS", "CHAR","", "30","00", "PLM_KONF")); // Energy efficiency index class
            // "%" has no letters, so uppercasing cannot change it. The caller must send exactly
            // "%" to get code 0.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("EFFCNC_FCTR_PUMP", "NUM","%", "05","02", "PLM_KONF")); // Umsetzungsfaktor etaM
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("ERTHNG_CNNCTN", "CHAR","", "30","00", "PLM")); // Erdungsmoeglichkeiten
            // Empty group and no trailing note. Group text plays no part in lookup or conversion,
            // so this row behaves like any other KG row.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("ES_GROSSWEIGHT", "NUM","KG", "15","03", ""));
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("ES_KONDM", "CHAR","", "02","00", "ESALES")); // Kondition
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("ES_SDCOM_VKOND", "CHAR","", "26","00", "ESALES"));
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("ES_VCSD_UPDATE_BRGEW", "NUM","", "15","03", "ESALES"));
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("ES_VCSD_UPDATE_NTGEW", "NUM","", "15","03", "ESALES"));
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("ES_WEIGHT", "NUM","KG", "09","03", ""));
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("F_HOEHE", "NUM","M", "15","06", "BETRLI")); // Förderhöhe (H~) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("F_STROM", "NUM","MQH", "15","06", "BETRLI")); // Fördermenge (Q) [M Q H]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLD", "CHAR","", "30","00", "PLM_KONF")); // Baureihe und Groesse
            // After all rows exist, CreateSAPList gives FLD_VRNT ST_NumberInStringGreaterZero. Its
            // unit is empty, so an empty caller unit passes the text through unchecked. Only a
            // non-empty unit triggers the test that turns negatives and values of 65535 or more
            // into "0".
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLD_VRNT", "CHAR","", "30","00", "PLM_KONF")); // Impeller variant
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_0", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate 1 [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_1", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate 1 [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_2", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate 2 [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_3", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate 3 [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_4", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate 4 [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_5", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate 5 [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_6", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate 6 [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_NPSH_0", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate NPSH 1 [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_NPSH_1", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate NPSH 1 [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_NPSH_2", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate NPSH 2 [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_NPSH_3", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate NPSH 3 [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_NPSH_4", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate NPSH 4 [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_NPSH_5", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate NPSH 5 [m3/h]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FLOW_RATE_NPSH_6", "NUM","MQH", "12","02", "PLM_KONF")); // Flowrate NPSH 6 [m3/h]
            // FREE_PSSG sent as "0.1" in "M" becomes 0.1 / 1000 = 0.0001. It is written with the
            // decimal count of "0.1" plus three, which is four decimals if one was counted.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FREE_PSSG", "NUM","MM", "07","02", "PLM_KONF")); // Free Passage
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("FRQNC_INVRTR_OPRTN_OK", "CHAR","", "01","00", "PLM_KONF")); // Frequency inverter
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("GEH_WKST", "CHAR","", "30","00", "WERKLI")); // verwendete Werkstoffe Material Casing
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("HDRLC_IMPLLR_DMTR", "NUM","MM", "10","02", "PLM")); // Impelweller-Durchmesser
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("IMPLLR_PLT", "CHAR","", "03","00", "PLM")); // Impeller Plate
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("IMPLLR_TYPE", "CHAR","", "03","00", "PLM_KONF")); // Impeller type
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("INSLTN_CLSS", "CHAR","", "30","00", "PLM_KONF")); // Isolationsklasse
            // Rows with unit "TAG", here and in the PP_PS_ group, have no conversion partner. Any
            // other caller unit returns code 1.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("LEAD_TIME_MTR", "NUM","TAG", "03","00", "PLM_KONF")); // MTR-Durchlaufzeit
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("LFRD_WKST", "CHAR","", "30","00", "WERKLI")); // verwendete Werkstoffe Shaft
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("LNGG_DCMNTTN_ENGNR", "CHAR","", "03","00", "PLM_KONF")); // Language
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("LNGG_DCMNTTN_OPRTR", "CHAR","", "03","00", "PLM_KONF")); // Language of Operating Manual
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("LNGG_DCMNTTN_PRDCT", "CHAR","", "03","00", "PLM_KONF")); // Product documentation language
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MCHNCL_SEAL_FORM", "CHAR","", "02","00", "PLM_KONF")); // form of mechanical seal
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MCHNCL_SEAL_LNGTH", "CHAR","", "02","00", "PLM_KONF")); // Length of mechanical seal
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MEDIUM", "CHAR","", "30","00", "BETRRE")); // Medium
            // Only two stored length digits, but ConvertValue does not limit the value's size. A
            // caller's "hz" matches after uppercasing.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MNS_FRQNC", "NUM","HZ", "02","00", "PLM_KONF")); // minimal Frequency[Hz]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MNS_VLTG", "NUM","V", "04","00", "PLM_KONF")); // minimum design voltage
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MOT_GROES", "CHAR","", "30","00", "ZUBELI")); // Motorgroesse
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MOTAB", "NUM","KW", "15","06", "ZUBELI")); // Antriebsleistung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MSTR_PRTCTN", "CHAR","", "01","00", "PLM_KONF")); // Motorschutz
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_BRNG_INSLTD", "CHAR","", "05","00", "PLM_KONF")); // Motorlager isoliert
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_BRNG_SEAL_FAN_SIDE", "CHAR","", "01","00", "PLM_KONF")); // motor bearing seal fan side
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_CNNCTR_PLUG", "CHAR","", "30","00", "PLM_KONF")); // Connector plug
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_CNP", "CHAR","", "01","00", "PLM_KONF")); // Connector plug
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_CNSTRCTN_TYPE", "CHAR","", "30","00", "PLM_KONF")); // motor construction type
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_COSPHI_50", "NUM","%", "10","05", "PLM_KONF")); // Motor Leistungsfaktor Cos-Phi bei rated
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_CRRNT_TYPE", "CHAR","", "30","00", "PLM_KONF")); // Current type voltage
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_EFFCTV_SPD_50", "NUM","PMI", "06","00", "PLM_KONF")); // effective speed of Frequency Inverter at rated current
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_FXD_BRNG_PSTN", "CHAR","", "30","00", "PLM_KONF")); // motor fixed bearing position
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_FXD_BRNG_RNFRCD", "CHAR","", "30","00", "PLM_KONF")); // reinforced cover/ fan cover
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_LS_BRNG_RNFRCD", "CHAR","", "03","00", "PLM_KONF")); // reinforced fan and fan cover
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_MNFCTRR", "CHAR","", "30","00", "PLM_KONF")); // Motorhersteller
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_MTRL", "CHAR","", "04","00", "PLM_KONF")); // Werkstoffe
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_P2", "NUM","KW", "14","04", "PLM_KONF")); // Antriebsleistung
            // VANE_CNT also uses unit "ST". The "0" to "6" substitution is tied to VANE_CNT's
            // name, not to the unit, so a "0" for this row passes through as "0".
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_POLE_NMBR", "NUM","ST", "02","00", "PLM_KONF")); // Poles
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_PTC_RSSTR", "CHAR","", "30","00", "PLM_KONF")); // Kaltleiter
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_PWR_RSRV_MIN", "NUM","%", "05","02", "PLM")); // Minimum Motor Power reserve
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_SIZE", "CHAR","", "30","00", "PLM_KONF")); // Motorgr旦tt: Abmessungen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_SPPLD_BY", "CHAR","", "09","00", "PLM_KONF"));
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_STRTNG_MODE", "CHAR","", "30","00", "PLM_KONF")); // Anlaufart
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_SWTCHNG_MODE", "CHAR","", "08","00", "PLM_KONF")); // Schaltung
            // "DEG" is a separate code from "GC". A caller sending one for a row stored with the
            // other gets code 1, not a conversion.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_TERM_BOX_PSTN", "NUM","DEG", "03","00", "PLM_KONF")); // Anschlussdosenposition Grad
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTR_TMPRTR_CLSS", "CHAR","", "30","00", "PLM_KONF"));
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTRL_ACTV_HDRLC_CMPNNT", "CHAR","", "04","00", "PLM_KONF")); // Werkstoffe
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTRL_CPLNG_GRD", "CHAR","", "04","00", "PLM_KONF")); // Werkstoffe
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTRL_HDRLC_CSNG", "CHAR","", "04","00", "PLM_KONF")); // Werkstoffe
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("MTRL_SHFT", "CHAR","", "04","00", "PLM_KONF")); // Werkstoffe
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NAME_KUNDE", "CHAR","", "30","00", "FUNKTION")); // Kunde Name 1
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NMBR_OF_ENTRS", "CHAR","", "03","00", "PLM")); // Anzahl Eintritte
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NMNL_PRSSR_PN1", "CHAR","", "08","00", "PLM_KONF")); // PN stage 1
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NMNL_PRSSR_PN2", "CHAR","", "08","00", "PLM_KONF")); // PN stage 1
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NMNL_SIZE_SHFT_SEAL_PS", "CHAR","", "06","00", "PLM_KONF")); // nominal size shaft seal pump side
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_3PRCNT_0", "NUM","M", "12","02", "PLM_KONF")); // NPSH 3% 1 (on water) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_3PRCNT_1", "NUM","M", "12","02", "PLM_KONF")); // NPSH 3% 1 (on water) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_3PRCNT_2", "NUM","M", "12","02", "PLM_KONF")); // NPSH 3% 2 (on water) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_3PRCNT_3", "NUM","M", "12","02", "PLM_KONF")); // NPSH 3% 3 (on water) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_3PRCNT_4", "NUM","M", "12","02", "PLM_KONF")); // NPSH 3% 4 (on water) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_3PRCNT_5", "NUM","M", "12","02", "PLM_KONF")); // NPSH 3% 5 (on water) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_3PRCNT_6", "NUM","M", "12","02", "PLM_KONF")); // NPSH 3% 6 (on water) [M]
            // The NPSH_CNVRSN_ factor rows have empty unit codes and four stored decimals. As with
            // every empty-unit NUM row, a non-empty caller unit yields code 1.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_CNVRSN_OVRSNCRN", "NUM","", "08","04", "PLM_KONF")); // NPSH conversion oversynchronous
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_CNVRSN_RFRNC_SPD", "NUM","PMI", "06","00", "PLM_KONF")); // NPSH conversion reference speed
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_CNVRSN_UNDRSNCRN", "NUM","", "08","04", "PLM_KONF")); // NPSH conversion undersynchronous
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_RQRD", "NUM","M", "12","02", "PLM_KONF")); // NPSH erforderlich 1 (auf Wasser) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_RQRD_0", "NUM","M", "12","02", "PLM_KONF")); // NPSH erforderlich 1 (auf Wasser) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_RQRD_1", "NUM","M", "12","02", "PLM_KONF")); // NPSH erforderlich 1 (auf Wasser) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_RQRD_2", "NUM","M", "12","02", "PLM_KONF")); // NPSH erforderlich 2 (auf Wasser) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_RQRD_3", "NUM","M", "12","02", "PLM_KONF")); // NPSH erforderlich 3 (auf Wasser) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_RQRD_4", "NUM","M", "12","02", "PLM_KONF")); // NPSH erforderlich 4 (auf Wasser) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_RQRD_5", "NUM","M", "12","02", "PLM_KONF")); // NPSH erforderlich 5 (auf Wasser) [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("NPSH_RQRD_6", "NUM","M", "12","02", "PLM_KONF")); // NPSH erforderlich 6 (auf Wasser) [M]
            // BAR rows only pass through on a matching unit. ConvertValue has no conversion for
            // pressure codes.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ABPRDRU", "NUM","BAR", "15","02", "ALLG")); // Abpressdruck
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_AEHNLNR_GROESSENKLASSE", "CHAR","", "02","00", "HILFSMERK")); // Groessenklasse
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ANSTRICH", "CHAR","", "30","00", "ALLG")); // Beschichtung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ANTRIEBSNORM", "CHAR","", "02","00", "ANTRIEB")); // Antriebsnorm
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ARBEITSPLATZ", "CHAR","", "08","00", "HILFSMERK")); // ArbPlatz
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ARBEITSPLATZ2", "CHAR","", "08","00", "HILFSMERK")); // Arbeitsplatz2
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_AUFST_ART", "CHAR","", "30","00", "ALLG")); // verwendete Werkstoffe Aufstellungsart
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_RALLETEC_PP", "CHAR","", "30","00", "PUMPE")); // RALLETEC-Pumpen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_BAUREIHE", "CHAR","", "30","00", "ALLG")); // Groesse
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_BEARBEITER", "CHAR","", "12","00", "OBJEKT")); // Bearbeiter Projektierungsname
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_BEM_DREHZ", "CHAR","", "30","00", "ALLG")); // Bemerkung Drehzahl
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_BESCHAFFUNGSZEIT_MOTOR", "NUM","", "05","00", "ALLG")); // Beschaffungszeit Motor
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_CSTMR_NMBR", "CHAR","", "10","00", "PLM_KONF")); // Kundennummer
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_DECKANSTR", "CHAR","", "30","00", "ALLG")); // Deckanstrich
            // Stored decimals "00", but an MM row. A value "5" in "M" becomes 0.005, and the
            // written decimals come from the caller's text plus three, never from PDecimals: three
            // decimals if "5" counts as none.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_DELTA_H", "NUM","MM", "03","00", "ALLG")); // Deltamass
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_DICHT", "NUM","B34", "15","02", "ALLG")); // Dichte
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_DOKU_MOT", "CHAR","", "30","00", "ALLG")); // Dokumentation Motoren
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_DOKU_PPE", "CHAR","", "30","00", "ALLG")); // Dokumentation Pumpen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_DREHR_PFEIL", "CHAR","", "30","00", "ALLG")); // verwendete Werkstoffe Drehrichtungspfeil
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_DREHZ_REG", "CHAR","", "30","00", "ALLG")); // Drehzahlen und Regler
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_DREHZAHL", "NUM","PMI", "15","00", "ALLG")); // Drehzahl
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_DRUPRO_PPE", "CHAR","", "30","00", "ALLG")); // Druckprobe
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_DUMMY", "CHAR","", "30","00", "FUNKTION")); // Dummy
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_DUMMY_MFNR", "CHAR","", "30","00", "HILFSMERK")); // Dummy
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_EBENE", "NUM","", "03","00", "HILFSMERK")); // Ebene
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_EFFIZIENZKLASSE", "CHAR","", "30","00", "ANTRIEB")); // Effizienzklasse
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ERZVAR", "CHAR","", "30","00", "ALLG")); // Erzeugnisvariante
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ETA_BAUGR", "CHAR","", "30","00", "ALLG")); // etA Baugruppenbezeichnung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ETA_FUSSBR", "CHAR","", "30","00", "PUMPE")); // Fussbrett
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ETA_GEH_FL", "CHAR","", "30","00", "EINST")); // Gehaeuse Fussleiste etA
            // Another MM row with "00" decimals. It converts the same way as PP_DELTA_H when the
            // caller sends "M".
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ETA_H1", "NUM","MM", "03","00", "PUMPE")); // Achshoehe etA
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ETA_WE", "CHAR","", "30","00", "ALLG")); // Werkserprobung im eta
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ETA_WED", "CHAR","", "30","00", "ALLG")); // Werkserprobung im eta (Druckdeckel)
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ETA_WKST_AUSF", "CHAR","", "30","00", "ALLG")); // arbeitet im eta ausf
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ETK_DRUCKDECKEL", "CHAR","", "01","00", "HILFSMERK")); // ETK Druckdeckel
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ETK_LAUFRAD", "CHAR","", "01","00", "HILFSMERK")); // ETK Laufrad
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_F_HOEHE", "NUM","M", "15","02", "ALLG")); // Foerderhoehe
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_F_HOEHE_DIM", "CHAR","", "02","00", "ALLG")); // Foerderhoehe Dimension
            // A NUM row with an empty unit code. Only an empty caller unit returns code 0.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_F_HOEHE_ODIM", "NUM","", "15","02", "ALLG")); // Foerderhoehe ohne Dimension
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_F_STROM", "NUM","MQH", "15","02", "ALLG")); // Foerderstrom
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_F_STROM_DIM", "CHAR","", "06","00", "ALLG")); // Foerderstrom Dimension
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_F_STROM_ODIM", "NUM","", "15","02", "ALLG")); // Foerderstrom ohne Dimension
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_FESTLAG", "CHAR","", "30","00", "ALLG")); // Fest-/Loslagerung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_FESTLAG_POSITION", "CHAR","", "02","00", "ANTRIEB")); // Festlagerposition
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_FLSPUEL", "CHAR","", "30","00", "ALLG")); // Flusspuelung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_FREQ", "NUM","HZ", "15","00", "ALLG")); // Frequenz
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_GEH_BOHR", "CHAR","", "30","00", "ALLG")); // Gehaeusebohrungen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_GPL_MOTS_BOHR", "CHAR","", "30","00", "ALLG")); // Motorseitige Grundplattenbohrungen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_GRUPL_ART", "CHAR","", "30","00", "ANTRIEB")); // Art Grundplatte
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_GRUPL_GR", "CHAR","", "30","00", "ALLG")); // Grundplattengroesse
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_GRUPL_KZ", "CHAR","", "01","00", "HILFSMERK")); // Grundplattenkennzeichen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_HYDR_PROBELAUF", "CHAR","", "30","00", "ALLG")); // hydrostat. Probelauf
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_IEC", "CHAR","", "02","00", "HILFSMERK")); // Typ
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ISOLLAG", "CHAR","", "02","00", "ANTRIEB")); // Isolierung Motorlager
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_ITEM_NMBR_SLS_DCMNT", "CHAR","", "06","00", "PLM_KONF")); // Position im Dokument
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_KALTLEIT", "CHAR","", "30","00", "ALLG")); // Kaltleiter
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_KD_AUFTRAGSMENGE", "NUM","", "15","03", "ALLG")); // Auftragsmenge
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_KUNDE", "CHAR","", "30","00", "ALLG")); // verwendete Werkstoffe Kunde
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_KUPPL_ART", "CHAR","", "30","00", "ALLG")); // verwendete Werkstoffe Kupplungsart
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_KUPPL_GR", "CHAR","", "30","00", "ALLG")); // Kupplung Groesse
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_KUPPL_HERST", "CHAR","", "30","00", "ALLG")); // Kupplungshersteller
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_KUPPL_TYP", "CHAR","", "30","00", "ALLG")); // Kupplungstyp
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_KUPPL_WKST", "CHAR","", "30","00", "ALLG")); // verwendete Werkstoffe Kupplung-Wks
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_KUPPLSCHU_ART", "CHAR","", "30","00", "ALLG")); // Art Kupplungsschutzhaube
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_KUPPLSCHU_GR", "CHAR","", "30","00", "ANTRIEB")); // Kupplungsschutzhaube Groesse
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_KUPPLSCHU_WKST", "CHAR","", "30","00", "ALLG")); // verwendete Werkstoffe KuppSchHa-Wks
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_KZ_GEHAEUSE", "CHAR","", "02","00", "HILFSMERK")); // Kennzeichen Gehaeuse
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_LAGERABD_LS", "CHAR","", "02","00", "ANTRIEB")); // Lagerabdeckblech Losseite
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_LAUFR_WKST", "CHAR","", "30","00", "ALLG")); // verwendete Werkstoffe Laufrad-Wks
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_LEIST_BEDARF", "NUM","KW", "15","02", "ALLG")); // Leistungsbedarf
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_LEIST_DIM", "CHAR","", "02","00", "PUMPE")); // Leistungsdimension
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_LEIST_SCHILD_NEUTR", "CHAR","", "30","00", "ALLG")); // Vorschrift Leistungsschild fei
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_LEIST_SCHILD_TXT", "CHAR","", "30","00", "ALLG")); // Leistungsschildtext
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_LEISTUNG", "NUM","KW", "15","06", "BETRRE"));
            // The three PP_LFRD_ rows are MM rows with "00" decimals. Like PP_DELTA_H, a value in
            // "M" is divided by 1000 and gains three decimals in the output text.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_LFRD_AB", "NUM","MM", "15","00", "ALLG")); // Wellendurchmesser Antriebsseite
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_LFRD_AB_VOLL", "NUM","MM", "15","00", "ALLG")); // Wellendurchmesser Pumpenseite voll ber?cksichtigen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_LFRD_SCHRAEG_VOLL", "NUM","MM", "15","00", "ALLG")); // Wellensteigung voll ber?cksichtigen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_LOSLAG", "CHAR","", "02","00", "ANTRIEB")); // Loslagerung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNO_ADPTR", "CHAR","", "18","00", "PLM_KONF")); // Material No. Adapter
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNO_MTR", "CHAR","", "18","00", "PLM_KONF")); // Material No. Adapter
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNO_PRSSR_SWTCH_DSCH_SIDE", "CHAR","", "18","00", "PLM_KONF")); // Material No. pressure switch discharge side
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNO_PRSSR_SWTCH_SCTN_SIDE", "CHAR","", "18","00", "PLM_KONF")); // Material No. pressure switch suction side
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_DRU_FERT", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Druckdeckel Fert
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_ERSATZ", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Ers
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_ERSATZ_SPIRALGEH", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Ers.Spirgeh.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_ERSATZ1", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr.Ers
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_ET_KIT1", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. ET-KIT
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_ET_KIT2", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. ET-KIT
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_GEH_FERT", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Geh Fert
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_GEH_KOPF", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Geh Kopf
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_GLRD", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Golaring
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_GLRD1", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Golaring
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_GRUPL", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Grundplatte
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_KUPPL", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Kupplung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_KUPPLSCHU", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Kupplungsschutzhaube
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_LAUFR_FERT", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Laufrad Fert
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_LAUFR_KOPF", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Laufrad Kopf
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_MOTOR", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Motor
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_MUTTER1", "CHAR","", "30","00", "HILFSMERK")); // Mat.Nr. Mutter
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_O_RING", "CHAR","", "30","00", "HILFSMERK")); // Mat.Nr. O-Ring
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_PASSF", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Passfeder
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_PASSF1", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Passfeder
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_PASSF2", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Passfeder
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_PASSF3", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Passfeder
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_PASSF4", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Passfeder
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_RING", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Ring
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_SCHEIBE_KPS", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Scheibe KP-S
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_SCHR1", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Schraube
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_VERBST", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Verbindungsstueck
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MATNR_VERKLEID", "CHAR","", "18","00", "HILFSMERK")); // Mat.Nr. Verkleidung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MEDIUM", "CHAR","", "30","00", "ALLG")); // Medium
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MENGE", "NUM","", "13","03", "OBJEKT")); // Menge
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MOT_ANSCHL_STECKER", "CHAR","", "02","00", "ANTRIEB")); // Anschluss Stecker
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MOT_BAUF", "CHAR","", "30","00", "ALLG")); // Motorbauform
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MOT_EINSCH_ART_1", "CHAR","", "30","00", "ANTRIEB")); // Einschaltdrehzahl Art 1
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MOT_FAB", "CHAR","", "30","00", "ALLG")); // Motorfabrikat
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MOT_GR", "CHAR","", "30","00", "ALLG")); // Motorgroesse
            // MM row in group "ANTRIEB". The group does not matter: a caller's "m" divides the
            // value by 1000 here too.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MOT_H1", "NUM","MM", "15","02", "ANTRIEB")); // Motor Achshoehe
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MOT_LEIST", "NUM","KW", "15","02", "ALLG")); // Motorleistung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MOT_LIEF", "CHAR","", "30","00", "ALLG")); // Art der Motorlieferung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MOT_SCHUTZ", "CHAR","", "30","00", "ALLG")); // Motorschutz
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MOT_SPA", "CHAR","", "30","00", "ALLG")); // Motor Schaltplan
            // "%" rows such as this one have two stored length digits, but ConvertValue accepts
            // any text and passes it through on a "%" match.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MOT_SPA_TOL", "NUM","%", "02","00", "ANTRIEB")); // Motor Leistungs-Toleranz
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MOT_SPA_TOL_MIN", "NUM","%", "02","00", "ANTRIEB")); // Motor Leistungs-Toleranz Min
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_MTFL_AENL_NR", "CHAR","", "20","00", "ALLG")); // Merkblatt-Aenderungsindex
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_NPSH", "CHAR","", "30","00", "ALLG")); // NPSH ber. erf.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_NPSH_PPE", "NUM","M", "15","02", "ALLG")); // NPSH
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_POLZAHL", "CHAR","", "30","00", "ALLG")); // Polzahl
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_PRUEF_DIN_ISO", "CHAR","", "30","00", "ALLG")); // Pruefung nach DIN/ISO
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_PS_0600", "NUM","TAG", "03","00", "NETZPLAN")); // Vormaterial
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_PS_1100", "NUM","TAG", "03","00", "NETZPLAN")); // Montage
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_PS_1200", "NUM","TAG", "03","00", "NETZPLAN"));
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_PS_1350", "NUM","TAG", "03","00", "NETZPLAN")); // Anstreichen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_PS_1400", "NUM","TAG", "03","00", "NETZPLAN")); // Druckpruefung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_PS_1500", "NUM","TAG", "03","00", "NETZPLAN")); // Verpacken
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_PS_1600", "NUM","TAG", "03","00", "NETZPLAN")); // ET-Belegung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_PS_1800", "NUM","TAG", "03","00", "NETZPLAN")); // Versand
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_PS_1850", "NUM","TAG", "03","00", "ALLG"));
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_PS_2000", "NUM","TAG", "03","00", "NETZPLAN")); // Lieferfreigabe
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_PS_2100", "NUM","TAG", "03","00", "NETZPLAN")); // Warenausgang-Buchung
            // Unlike the other PP_PS_ rows, this one has an empty unit code. A caller that sends
            // "TAG" for it, as for its neighbours, gets code 1 rather than 0.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_PS_LFZ", "NUM","", "03","00", "NETZPLAN")); // Longest path
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_RESERVEEINSCHUB", "CHAR","", "02","00", "ALLG")); // Reserveeinschub
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SCHILD_AUSF", "CHAR","", "30","00", "ALLG")); // Schildausfuehrung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SCHILD_DUPLIKAT", "CHAR","", "02","00", "PUMPE")); // Schild Duplikat
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SCHILD_SPR", "CHAR","", "30","00", "ALLG")); // Leistungsschild_Sprache
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SCHMIER", "CHAR","", "30","00", "ALLG")); // Schmierung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SCHMIER_SYST", "CHAR","", "30","00", "ALLG")); // Schmiersystem Motor
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SCHNELL_ABW_OK", "CHAR","", "02","00", "ALLG")); // Schnelle Abweichung o.k.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SLS_DCMNT_NMBR", "CHAR","", "10","00", "PLM_KONF")); // Sales Document Number
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SLS_DPRTMNT", "CHAR","", "20","00", "PLM_KONF")); // Personal in Sales Doc Process
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SLS_PRSN", "CHAR","", "30","00", "PLM_KONF")); // Sales document processor
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SPALTR_AUSF", "CHAR","", "30","00", "ALLG")); // Spalterausfuehrung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SPALTR_WKST", "CHAR","", "30","00", "ALLG")); // verwendete Werkstoffe Aufstellungwrk-Wks
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SPERRFL", "CHAR","", "30","00", "ALLG")); // Sperrfluessigkeit
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SPR_KD", "CHAR","", "30","00", "ALLG")); // Spree Kunden-Nr
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_SPRINK_SCHILD", "CHAR","", "30","00", "ALLG")); // Sprinklerschild
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_STEINSCHR", "CHAR","", "30","00", "ANTRIEB")); // Steinschraube
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_STRIPTEST", "CHAR","", "30","00", "ALLG")); // Strip-Test
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_STUELI_KZ", "CHAR","", "30","00", "HILFSMERK")); // Stuelistenkennzeichen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_STUTZSTELL", "CHAR","", "30","00", "ALLG")); // verwendete Werkstoffe Stutzstelle
            // GC rows, here and elsewhere, pass through only on a matching unit. A caller's "gc"
            // is enough, since only the caller side is uppercased.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_TEMP", "NUM","GC", "15","02", "ALLG")); // Temperatur
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_TEMP_KL_MOT", "CHAR","", "30","00", "ANTRIEB")); // Temperaturkontrolle Motor
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_TRITTRAH", "CHAR","", "30","00", "ANTRIEB")); // Trittrahmen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_UEBERWACH", "CHAR","", "30","00", "ALLG")); // verwendete Werkstoffe Ueberwachung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_VBAP_OFF_VERS", "CHAR","", "10","00", "OBJEKT")); // VBAP Angebotsvariante
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_VBAP_WERKS", "CHAR","", "04","00", "OBJEKT")); // Motorbeistellung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_VDS", "CHAR","", "02","00", "ANTRIEB")); // VDS
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_VERPACK_ART", "CHAR","", "30","00", "ALLG")); // Art der Verpackung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_VERPACK_LAGER", "CHAR","", "02","00", "PUMPE")); // Verpackung Lager
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_VERPACK_TRANS", "CHAR","", "02","00", "PUMPE")); // Verpackung Transport
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_VERPACK_VORSCHRIFT", "CHAR","", "02","00", "PUMPE")); // Verpackungsvorschrift
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_VERPACK_ZIELLAND", "CHAR","", "30","00", "PUMPE")); // Verpackung Zielland
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_VIK", "CHAR","", "30","00", "ALLG")); // VIK
            // "22S" begins with digits, and uppercasing turns a caller's "22s" into "22S", which
            // matches.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_VISKO", "NUM","22S", "15","02", "ALLG")); // ViSkositaet
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_VORSCHRIFT", "CHAR","", "02","00", "PUMPE")); // Vorschrift
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_WAERMEKL", "CHAR","", "30","00", "ANTRIEB")); // Waermeklasse
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_WAERMEKL_MOT_WICKL", "CHAR","", "30","00", "ALLG")); // Waermeklasse Motorwicklung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_WED_ART", "CHAR","", "30","00", "ALLG")); // Art Waermeaustauscher
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_WERK_ZEUG", "CHAR","", "30","00", "ALLG")); // verwendete Werkstoffe Wkzg-Wks
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PP_WILO", "CHAR","", "30","00", "ALLG")); // WILO
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PPE_NPSH", "NUM","M", "15","06", "BETRLI")); // NPSHerf. [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PRDCT_CODE", "CHAR","", "09","00", "PLM_KONF")); // Produktkennzeichen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PRDCT_DSGN_CNCPT", "CHAR","", "05","00", "PLM_KONF")); // Designkonzept
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PRSSR_GG_RLTV_DSPL_RNG_MAX_DN1", "NUM","", "08","02", "PLM_KONF")); // allowable nozzle loads
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PRSSR_GG_RLTV_DSPL_RNG_MAX_DN2", "NUM","", "08","02", "PLM_KONF")); // allowable nozzle loads
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PRSSR_MAX_INLT", "NUM","BAR", "09","04", "PLM_KONF")); // Max. inlet pressure [BAR]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PRSSR_MAX_OUTLT", "NUM","BAR", "12","02", "PLM_KONF")); // Max. inlet pressure [BAR]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PRTCTN_CLSS_MTR", "CHAR","", "30","00", "PLM_KONF")); // Schutzart Motor
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PRTCTN_CLSS_TRMNL_BOX", "CHAR","", "30","00", "PLM_KONF")); // Schutzart Anschlusskasten
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PRTCTN_TYPE", "CHAR","", "30","00", "PLM_KONF")); // Protection Type
            // PUMP_DMNSN_H2 and the row after it are MM rows with five stored decimals. The
            // converted text still uses the caller's decimal count plus three, so "1.25" in "M"
            // yields 0.00125 with five decimals if two were counted.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PUMP_DMNSN_H2", "NUM","MM", "15","05", "PLM")); // Bauform H2
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("DRASATOR_DELTA_Z", "NUM","MM", "15","05", "PLM"));
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PUMP_PWR_0", "NUM","KW", "12","02", "PLM_KONF")); // power consumtion 1 [KW]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PUMP_PWR_1", "NUM","KW", "12","02", "PLM_KONF")); // power consumtion 1 [KW]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PUMP_PWR_2", "NUM","KW", "12","02", "PLM_KONF")); // power consumtion 2 [KW]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PUMP_PWR_3", "NUM","KW", "12","02", "PLM_KONF")); // power consumtion 3 [KW]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PUMP_PWR_4", "NUM","KW", "12","02", "PLM_KONF")); // power consumtion 4 [KW]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PUMP_PWR_5", "NUM","KW", "12","02", "PLM_KONF")); // power consumtion 5 [KW]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PUMP_PWR_6", "NUM","KW", "12","02", "PLM_KONF")); // power consumtion 6 [KW]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PUMP_PWR_MAX_CRV", "NUM","KW", "12","02", "PLM_KONF")); // power consumtion max curve
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PUMP_PWR_MAX_DUTY_PNT", "NUM","KW", "12","02", "PLM_KONF")); // max power consumption
            // The name says nothing to the conversion, which only compares unit codes. This
            // empty-unit CHAR row behaves like every other CHAR row.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PUMP_PWR_MAX_DUTY_PNT_UNIT", "CHAR","", "02","00", "PLM_KONF")); // Min. Pressure Unit
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PUMP_PWR_MAX_DUTY_PNT_WO_UNIT", "NUM","", "12","02", "PLM_KONF")); // Power consumption w/o Max Duty Point
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("PUMP_SSTM_DSGN", "CHAR","", "03","00", "PLM")); // Anlagenbauform
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("RQSTD_TMPRTR_MAX", "NUM","GC", "10","02", "PLM_KONF")); // required fluid temperature max.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("RQSTD_TMPRTR_MIN", "NUM","GC", "10","02", "PLM_KONF")); // required fluid temperature min.
            // Unit code "A" is a single letter. A caller's "a" matches after uppercasing, and no
            // conversion pair exists for it.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("RTD_CRRNT_DLT_50", "NUM","A", "10","05", "PLM_KONF")); // rated current 50 Hz delta
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("RTD_FRQNC", "CHAR","", "05","00", "PLM_KONF")); // rated frequency
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("RTD_PWR_50", "NUM","KW", "14","04", "PLM_KONF")); // Nennleistung im 50 Hz
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("RTD_VLTG_DLT_50", "NUM","V", "08","00", "PLM_KONF")); // Nennspannung bei 50 Hz
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("RTTN_DRCTN", "CHAR","", "03","00", "PLM_KONF")); // Available rotation direction values
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("RTTNG_DRCTN_MCHNCL_SEAL", "CHAR","", "03","00", "PLM_KONF")); // rotation direction of mechanical seal
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("RTTNL_SPD_PUMP", "NUM","PMI", "06","00", "PLM_KONF")); // Rotational Speed of Pump
            // SAUG_DN with "150" in "M" gives 0.15. It is written with three more decimals than
            // "150" has, with code 0 and unit "M".
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("SAUG_DN", "NUM","MM", "15","06", "AUSFLI")); // Saugstutzen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("SCTN_PRFRMNC", "CHAR","", "03","00", "PLM")); // Umweltauswirkung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("SHFT_AXIS_PSTN", "CHAR","", "04","00", "PLM_KONF")); // pump shaft axis position
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("SHFT_SEAL_CNSTRCTN", "CHAR","", "06","00", "PLM_KONF")); // Bauform
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("SHFT_SEAL_FNCTN_PRNCPL", "CHAR","", "03","00", "PLM_KONF"));
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("SHFT_SEAL_MNFCTRR", "CHAR","", "30","00", "PLM_KONF")); // Hersteller
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("SHFT_SEAL_MTRL_PS", "CHAR","", "30","00", "PLM_KONF")); // Werkstoff sitzgegendichtung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("SHFT_SEAL_TYPE", "CHAR","", "30","00", "PLM_KONF")); // Type
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("SPCFCTN_STNDRD", "CHAR","", "20","00", "PLM_KONF")); // Code ISO Standard
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("SPCL_EXCTN", "CHAR","", "01","00", "PLM_KONF")); // Sonderausfuehrung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("SPRACHE_KUNDE", "CHAR","", "02","00", "FUNKTION")); // Kunde Sprache
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("STG_NMBR_DBL_SCTN", "NUM","ST", "02","00", "PLM_KONF")); // Anzahl der Stufen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("STG_NMBR_SNGL_SCTN", "NUM","ST", "02","00", "PLM_KONF")); // Anzahl der Stufen
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("STNDSTLL_HTR", "CHAR","", "01","00", "PLM_KONF")); // Stand still heater
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("TEMP", "NUM","GC", "15","06", "BETRRE")); // Temperatur
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("TRGT_DSCHRG_FLOW", "NUM","MQH", "12","02", "PLM_KONF")); // Tumbling Tests Pressure [M Q H]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("TRGT_DSCHRG_HEAD", "NUM","M", "12","02", "PLM_KONF")); // Tumbling Tests Discharge Head [M]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("TRPCL_INSLTN", "CHAR","", "01","00", "PLM_KONF")); // tropical isolation
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("TWIN_PUMP", "CHAR","", "01","00", "PLM")); // Twin-Pumpe
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("TYPE_SRS_MNTRNG_UNIT", "CHAR","", "03","00", "PLM_KONF")); // Serie Typenpl觵ler
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("TYPE_SRS_USED_FOR", "CHAR","", "03","00", "PLM_KONF")); // Baureihe ist verwendbar f僡
            // This is the row the "0" to "6" substitution in ConvertValue checks by name, and the
            // substitution runs before the unit test. "0" with unit "st" returns "6" with code 0;
            // "0" with unit "m" returns "6", unit "ST" and code 1.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VANE_CNT", "NUM","ST", "02","00", "PLM_KONF")); // Gefluegelzahl
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VDS_APPRVL", "CHAR","", "01","00", "PLM_KONF")); // VDS-Zulassung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VIK_APPRVL", "CHAR","", "01","00", "PLM_KONF")); // VIK-Zulassung
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VISKO", "NUM","22S", "15","06", "BETRRE")); // Viskositaet
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VLTG_TLRNC_MAX", "NUM","%", "05","02", "PLM_KONF")); // voltage tolerance max
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VLTG_TLRNC_MIN", "NUM","%", "05","02", "PLM_KONF")); // voltage tolerance min
            // Rows are appended in text order, so "_10" to "_17" come between "_1" and "_2".
            // Lookup is by exact name, so this order does not change which row is found.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_0", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_1", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_10", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_11", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_12", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_13", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_14", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_15", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_16", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_17", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_2", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_3", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_4", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_5", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_6", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_7", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_8", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_9", "NUM","BAR", "10","06", "PLM_KONF")); // Vapor pressure [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_0", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_1", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_10", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_11", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_12", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_13", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_14", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_15", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_16", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_17", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_2", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_3", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_4", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_5", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_6", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_7", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_8", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VPR_PRSSR_TMPRTR_9", "NUM","GC", "08","02", "PLM_KONF")); // Vapor Pressure Temperature [X]
            // Shares its unit code with VISKO and PP_VISKO but stores two decimals. Stored
            // decimals affect neither the lookup nor the conversion.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VSCST", "NUM","22S", "07","02", "PLM_KONF")); // Viscosity [m?/s]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VSCST_CNVRSN_EFFCNC", "NUM","", "08","04", "PLM_KONF")); // viscosity conversion efficiency
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VSCST_CNVRSN_FLOW", "NUM","", "08","04", "PLM_KONF")); // viscosity conversion flow
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("VSCST_CNVRSN_HEAD", "NUM","", "08","04", "PLM_KONF")); // viscosity conversion head
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("WEAR_RING", "CHAR","", "10","00", "PLM_KONF")); // Verschleissring Laufrad
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("WEAR_RING_DSGN", "CHAR","", "30","00", "PLM")); // Laufrad-Verschleissringdesign
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("WED", "CHAR","", "30","00", "AUSFRE")); // Waermeaustauscher
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("WED_CO_PPS", "CHAR","", "30","00", "AUSFRE")); // Waermeaustauscher Co [PPS]
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("WED_FAB", "CHAR","", "30","00", "AUSFRE")); // Fabrikat
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("WELLE_WKST", "CHAR","", "30","00", "WERKRE")); // Werkstoff Welle
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("WERKSTOFFE", "CHAR","", "30","00", "WERKLI")); // Werkstoffe
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("WRKG_PRSSR_MAX_ALLWD", "NUM","BAR", "10","02", "PLM_KONF")); // maximum allowable working pressure at inlet
            // Last row added. The flag step below must come after all Add calls, because it needs
            // FLD_VRNT to be in the list already.
            SAPAttributeUnitInfoList.Add(new SAPAttributeUnitInfo("WRKG_TMPRTR_MAX", "NUM","GC", "10","02", "PLM_KONF")); // Maximum permissible working temperature at inlet

            // Uses the same first-match scan as ConvertValue. The flag therefore lands on the row
            // ConvertValue will later find, the first FLD_VRNT in the list.
            SAPAttributeUnitInfo SAPInfo = GetSAPAttributeUnitInfo("FLD_VRNT");
            // Guards against a table without FLD_VRNT. With the rows above, the lookup finds it.
            if (SAPInfo != null)
            {
                // Written to the field rather than through the SpecType property, so any logic
                // added to that setter would not run here.
                SAPInfo.mSpecType = SAPAttributeUnitInfo_SpecType.ST_NumberInStringGreaterZero;
            }

            // The total Count after this call, not the number of rows this call added. On an empty
            // list the two are equal, and a second call returns twice that.
            return SAPAttributeUnitInfoList.Count;
        }


        #region Interface impl.
        /// <summary>
        /// Throws NotSupportedException on every call. A formatter that serializes through
        /// ISerializable, such as BinaryFormatter, calls this method and therefore fails instead of
        /// writing the fields. XmlSerializer does not call it.
        /// </summary>
        public void GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            throw new NotSupportedException();
        }

        #endregion


    }
}
