/*
 * Holds motor master data and a static catalogue of motors that is filled from a delimited text
 * file or an XML file and searched by ident number. LoadCSV clears MotorList, reads the file line
 * by line and hands each split row to ParseArrayLine. ParseArrayLine maps the fields to members by
 * position through the ColumnTypes array, derives a 50 Hz rated current from star or delta values
 * when one is missing, fills BinFile through GetDDFFileName and keeps only complete rows. GetMotor
 * then searches that shared list, while LoadXML and StoreXML exchange the whole list with XML
 * storage. GetStandardMotorPowerValue works on a fixed ascending table of power ratings and needs
 * no instance.
 */
using System;
using System.Collections.Generic;
using DRASATOR.DlStKit.BaseLib.XML;
using System.IO;

namespace DRASATOR.DlStKit.PumpWare.Lib.SAP
{
    /// <summary>
	/// Summary description for Motor.
	/// </summary>
    public class Motor
    {
        /// <summary>
        /// Key used by GetMotor; a row parsed from CSV is dropped when this stays empty.
        /// </summary>
        public string IdentNumber = "";
		public string Manufacturer = "";
		/// <summary>
		/// Stays 2 when the CSV has no pole column; a pole count of 0 makes ParseArrayLine drop the
		/// row.
		/// </summary>
		public int NumberOfPoles = 2;
		public string Description = "";
		public string Efficiency = "";
		public string AdditionalInfo = "";
		public string Plant = "";
		public string FirmwareFile = "";
		/// <summary>
		/// Either a file name template read from the CSV or, when that field is empty, the name
		/// ParseArrayLine builds through GetDDFFileName; GetDDFFileName replaces Token_Language and
		/// Token_Version in it.
		/// </summary>
		public string BinFile = "";
        public string IdenticalIdentNumber = "";
        /// <summary>
        /// Set by ParseArrayLine for any non-empty PTC column value except WO, compared without
        /// regard to case.
        /// </summary>
        public bool PTC = false;

        /// <summary>
        /// Placeholders that GetDDFFileName replaces in BinFile. ParseArrayLine passes this same
        /// literal text as language and version, so a BinFile read from the CSV keeps its tokens
        /// until a caller supplies a real language and version.
        /// </summary>
        public static string Token_Version = "($VERSION$)";
        public static string Token_Language = "($LANGUAGE$)";

        /// <summary>
        /// One set of rated values per supply frequency; every value stays 0 until a matching
        /// column is read.
        /// </summary>
        public class RatedMotorData
        {
            public double RatedPower = 0;
            public double RatedSpeed = 0;
            public double RatedCosPhi = 0;
            public double RatedCurrent = 0;
        }

        /// <summary>
        /// The 50 Hz rated power is the one that goes into the derived DDF file name.
        /// </summary>
        public RatedMotorData RatedRatedMotorData50 = new RatedMotorData();
        public RatedMotorData RatedRatedMotorData60 = new RatedMotorData();

        /// <summary>
        /// Must stay in ascending order: GetStandardMotorPowerValue takes the first larger entry as
        /// the next size up and moves by index to reach neighbouring sizes.
        /// </summary>
        public static double[] StandardMotorPower =      {  0.22, 0.37, 0.55, 0.75, 1.1, 1.5, 2.2,
                                                            3, 4, 5.5, 7.5, 11, 15, 18.5, 22, 30, 37, 45 };

        /// <summary>
        /// Gets a standard motor power value that is one or
        /// more items away from the specified standard value.
        /// </summary>
        /// <param name="RelativeIndex">Geive relative index +1 for the next larger size or -1 for the nextsmaller size. 
        /// when strMotorPower is not a valid value, it gibes the next larger size (RelativeIndex = 1) or the next smaller size 
        /// (RelativeIndex = -1)</param>
        public static double GetStandardMotorPowerValue(string strMotorPower
                                                        , int RelativeIndex
                                                        )
        {
            double retval = 0;
            double motorpower = BaseLib.Converter.FloatConverter.ToDouble(strMotorPower);
            double prevsize = -1;
            double totalsize = -1;
            int position = -1;

            // One pass finds three things: prevsize, the largest entry below the requested power;
            // totalsize, the first entry above it; and position, the index of an exact match,
            // which ends the loop. The comparison is exact, so the parsed value must equal a table
            // entry to count as a match.
            for (int i = 0; i < StandardMotorPower.Length; i++)
            {
                if (StandardMotorPower[i] > prevsize && StandardMotorPower[i] < motorpower)
                {
                    prevsize = StandardMotorPower[i];
                }
                
                if (totalsize == -1 && StandardMotorPower[i] > motorpower)
                {
                    totalsize = StandardMotorPower[i];
                }

                if (StandardMotorPower[i] == motorpower)
                {
                    position = i;
                    break;
                }
            }

            // No exact match: only the sign of RelativeIndex counts, giving a single step.
            // Example: "5" with +1 gives 5.5 and with -1 gives 4. A power above 45 with +1, or
            // below 0.22 with -1, returns the start value -1, and RelativeIndex 0 returns 0.
            if (position == -1)
            {
                if (RelativeIndex > 0)
                {
                    retval = totalsize;
                }
                else if (RelativeIndex < 0)
                {
                    retval = prevsize;
                }
            }
            else
            {
                // Exact match: move by RelativeIndex and clamp to the table ends. Example: "5.5"
                // (index 9) with +1 gives 7.5 and with +20 gives 45; "0.37" with -5 gives 0.22;
                // RelativeIndex 0 returns the same value.
                if (RelativeIndex > 0)
                {
                    if (position + RelativeIndex < StandardMotorPower.Length)
                    {
                        position += RelativeIndex;
                    }
                    else
                    {
                        position = StandardMotorPower.Length - 1;
                    }
                }
                else if (RelativeIndex < 0)
                {
                    if (position + RelativeIndex >= 0)
                    {
                        position += RelativeIndex;
                    }
                    else
                    {
                        position = 0;
                    }
                }
            }

            // Holds a valid index only after an exact match; without one, position is still -1 and
            // retval keeps the neighbour chosen above.
            if (position >= 0 && position < StandardMotorPower.Length)
            {
                retval = StandardMotorPower[position];
            }

            return retval;
        }

		#region public functions

		
		public string GetAdditionalData()
		{
			string retstr = "";
		
			if (AdditionalInfo != "")
			{
				retstr = AdditionalInfo;

			}
			else
			{
				retstr = StripAdditionalInfoFromDescription();
			}

			return retstr;
		}

		private string StripAdditionalInfoFromDescription()
		{
			return "";
		}


        /// <summary>
        /// This function derrives a DDF filename from the
        /// parameters in this class instance.
        /// </summary>
        public string GetDDFFileName(
                                        string Language2Letters
                                        , string Version
                                        , double OutsideDrivePower
                                        )
        {
            string retval = "";
            string ratedpower ="";
            string drivepower ="";
            
            // The power is formatted with the current culture, so a comma decimal separator is
            // turned into a dot; 5.5 becomes "5.5" under either culture.
            ratedpower = this.RatedRatedMotorData50.RatedPower.ToString();
            ratedpower = ratedpower.Replace(',','.');
            
            // A positive OutsideDrivePower overwrites this instance's DrivePower field as a side
            // effect, so the value persists for later calls; 0 or less keeps the stored value.
            if (OutsideDrivePower > 0)
            {
                this.DrivePower = OutsideDrivePower;
            }

            // Drive power enters the name only when it is positive; otherwise an empty string is
            // passed on.
            if (this.DrivePower > 0)
            {
                drivepower = this.DrivePower.ToString();
                drivepower = drivepower.Replace(',','.');
            }

            // A non-empty BinFile takes precedence over the derived name and only has its tokens
            // replaced; for example "x_($LANGUAGE$)_($VERSION$)" with "de" and "2" gives "x_de_2".
            if (this.BinFile.Length > 0)
            {
                string tmp = BinFile.Replace(Token_Language,
                        Language2Letters);
                retval = tmp.Replace(Token_Version,
                            Version);
            }
            else
            {
                // Without a BinFile, the name is built from the lower-cased text fields, the pole
                // count and the formatted power strings.
                retval = KnowledgePD.PDDDFName.GetDDFFileName( Manufacturer.ToLower(),
                                                              Efficiency.ToLower(),
                                                              ratedpower,
                                                              NumberOfPoles.ToString(),
                                                              Language2Letters,
                                                              Version,
                                                              AdditionalInfo.ToLower(),
                                                              drivepower
                                                              );
            }

            return retval;
        }

		#endregion

		#region public functions

		/// <summary>
		/// Linear search of MotorList that returns the first match or null. Ident numbers of equal
		/// length must match exactly. A stored ident number shorter than the query matches when the
		/// query ends with it, so a stored "12345" matches "0012345". Stored ident numbers longer
		/// than the query never match, and an empty stored one matches any query. List order
		/// decides between several suffix matches.
		/// </summary>
		static public Motor GetMotor(string IdentNumber)
		{
			Motor retval = null;

			if (MotorList.Count > 0)
			{
				foreach (Motor motor in MotorList)
				{
					if (motor.IdentNumber.Length == IdentNumber.Length)
					{
						if (motor.IdentNumber == IdentNumber)
						{
							retval = motor;
							break;
						}
					}
					else if (motor.IdentNumber.Length < IdentNumber.Length)
					{
						if (IdentNumber.EndsWith (motor.IdentNumber) == true)
						{
							retval = motor;
							break;
						}
					}
				}
			}

			return retval;
		}

        /// <summary>
        /// Replaces MotorList with the motors read from a delimited text file and returns how many
        /// were kept. Field i of each line is interpreted by Columns[i], and fields beyond Columns
        /// are ignored. Null or empty Columns falls back to the six-column default below. Fields
        /// are split on Separator with no quote handling. Because the list is cleared first, an
        /// exception leaves MotorList holding only the rows parsed before the failure.
        /// </summary>
        public static int LoadCSV(string FileName, ColumnTypes[] Columns, char Separator, bool ContainsHeader)
        {
            MotorList.Clear();

            if (Columns == null || Columns.Length == 0)
            {
                ColumnTypes[] DefaultColumns = new ColumnTypes[] {  ColumnTypes.IdentNumber,
                                                                    ColumnTypes.Manufacturer,
                                                                    ColumnTypes.Efficiency,
                                                                    ColumnTypes.NumberOfPoles,
                                                                    ColumnTypes.RatedPower50,
                                                                    ColumnTypes.AdditionalInfo};
                Columns = DefaultColumns;
            }

            if (Columns != null && Columns.Length > 0)
            {
            
                StreamReader MyFile = null;

                // When a header is present, only the first line is skipped; the flag is reset
                // right after it.
                bool bSkipHeader = false;

                if (ContainsHeader == true)
                {
                    bSkipHeader = true;
                }

                try
                {
                    MyFile = File.OpenText(FileName);

                    if (MyFile != null)
                    {

                        // Peek returns -1 at end of file, which ends the loop.
                        while (MyFile.Peek() >= 0)
                        {
                            string ArrLine = MyFile.ReadLine();
                            string[] arrLine = ArrLine.Split(Separator);
                        
                            if (bSkipHeader == false)
                            {
                                ParseArrayLine(arrLine, Columns);
                            }
                            else
                            {
                                bSkipHeader = false;
                            }
                        }
                    }
                    // Normal completion closes the file here. A read or parse error reaches the
                    // catch block below, which closes the file and passes the error on, so a row
                    // shorter than Columns (index out of range) or a non-numeric pole count stops
                    // the load at that row and is reported to the caller.
                    if (MyFile != null)
                    {
                        MyFile.Close();
                    }
                }
                catch(Exception)
                {
                
                    if (MyFile != null)
                    {
                        MyFile.Close();
                    }
                    throw;
                }
            }
            // Rows rejected by ParseArrayLine are not counted, so the result can be lower than the
            // number of data lines.
            return MotorList.Count;
        }

        /// <summary>
        /// Builds one Motor from a split row and adds it to MotorList only if it passes the checks
        /// at the end; rejected rows are dropped without notice.
        /// </summary>
        private static void ParseArrayLine(string[] arrLine, ColumnTypes[] Columns)
        {
            Motor Motor = new Motor();
            
            // Star and delta currents and voltages are held only locally; they serve solely as a
            // fallback for the 50 Hz rated current below.
            double iRatedCurrent50D = 0;
            double iRatedCurrent50Y = 0;
            double iRatedCurrent60D = 0;
            double iRatedCurrent60Y = 0;

            double iRatedVoltage50D = 0;
            double iRatedVoltage50Y = 0;

            string ptc = "";
            double drivepower = 0;

            // Ignore and DriveSize have no case here, so those fields are read past without
            // effect.
            for (int i = 0; i < Columns.Length; i++)
            {
                switch (Columns[i])
                {

                    case ColumnTypes.AdditionalInfo:
                        Motor.AdditionalInfo = arrLine[i];
                        break;
                    case ColumnTypes.IdentNumber:
                        Motor.IdentNumber = arrLine[i];
                        break;
                    case ColumnTypes.Manufacturer:
                        Motor.Manufacturer = arrLine[i];
                        break;
                    case ColumnTypes.Efficiency:
                        Motor.Efficiency = arrLine[i];
                        break;
                    case ColumnTypes.NumberOfPoles:
                        Motor.NumberOfPoles = Convert.ToInt32(arrLine[i]);
                        break;
                    case ColumnTypes.RatedPower50:
                        Motor.RatedRatedMotorData50.RatedPower = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.RatedCosPhi50:
                        Motor.RatedRatedMotorData50.RatedCosPhi = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.RatedCurrent50:
                        Motor.RatedRatedMotorData50.RatedCurrent = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.RatedSpeed50:
                        Motor.RatedRatedMotorData50.RatedSpeed = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.RatedPower60:
                        Motor.RatedRatedMotorData60.RatedPower = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.RatedCosPhi60:
                        Motor.RatedRatedMotorData60.RatedCosPhi = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.RatedCurrent60:
                        Motor.RatedRatedMotorData60.RatedCurrent = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.RatedSpeed60:
                        Motor.RatedRatedMotorData60.RatedSpeed = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.FirmwareFile:
                        Motor.FirmwareFile = arrLine[i];
                        break;
                    case ColumnTypes.BinFile:
                        Motor.BinFile = arrLine[i];
                        break;
                    case ColumnTypes.Plant:
                        Motor.Plant = arrLine[i];
                        break;
                    case ColumnTypes.IdenticalIdentNumber:
                        Motor.IdenticalIdentNumber = arrLine[i];
                        break;
                    case ColumnTypes.Description:
                        Motor.Description = arrLine[i];
                        break;
                    case ColumnTypes.RatedCurrent50Star:
                        iRatedCurrent50Y = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.RatedCurrent60Star:
                        iRatedCurrent60Y = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.RatedCurrent50Dlt:
                        iRatedCurrent50D = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.RatedCurrent60Dlt:
                        iRatedCurrent60D = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.RatedVoltage50Star:
                        iRatedVoltage50Y = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.RatedVoltage50Dlt:
                        iRatedVoltage50D = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);
                        break;
                    case ColumnTypes.PTC:
                            ptc = arrLine[i];
                        break;
                    case ColumnTypes.DrivePower:
                        drivepower = DRASATOR.DlStKit.BaseLib.Converter.FloatConverter.ToDouble(arrLine[i]);

                        break;

                }
            }


            if (ptc.Length > 0
                && ptc.ToLower() != "WO".ToLower() // WO WOutput PTC needs to be deleted from the internal SAP file
                )
            {
                Motor.PTC = true;
            }

            // Fallback when either frequency lacks a rated current: a delta current with a delta
            // voltage of exactly 400 is preferred, otherwise a star current with a star voltage of
            // exactly 400. Example: 400 V delta at 10.5 A gives 10.5 even when star values are
            // present. The condition also fires when only the 60 Hz current is 0, so an existing
            // 50 Hz current can be replaced; the 60 Hz current is never filled here.
            if (Motor.RatedRatedMotorData50.RatedCurrent == 0 || Motor.RatedRatedMotorData60.RatedCurrent == 0)
            {
                if (iRatedVoltage50D == 400 && iRatedCurrent50D != 0)
                {
                    Motor.RatedRatedMotorData50.RatedCurrent = iRatedCurrent50D;
                }
                else if (iRatedVoltage50Y == 400 && iRatedCurrent50Y != 0)
                {
                    Motor.RatedRatedMotorData50.RatedCurrent = iRatedCurrent50Y;
                }
            }

            // BinFile is resolved once at load with the placeholder tokens as language and
            // version; a positive drivepower also sets DrivePower through this call.
            Motor.BinFile = Motor.GetDDFFileName ("($LANGUAGE$)",
                                "($VERSION$)",
                                drivepower);



            // A motor is kept only if it has an ident number, a non-zero pole count and a rated
            // power for at least one frequency.
            if (Motor.IdentNumber != "" &&
                Motor.NumberOfPoles != 0 &&
                (Motor.RatedRatedMotorData50.RatedPower != 0 || Motor.RatedRatedMotorData60.RatedPower != 0))
            {
                MotorList.Add(Motor);
            }
        }

        /// <summary>
        /// Replaces the shared MotorList with the list read by XMLGenerics and returns its size;
        /// ParseArrayLine's checks do not apply to entries loaded this way.
        /// </summary>
        public static int LoadXML(string FileName)
        {
            MotorList = DRASATOR.DlStKit.BaseLib.XML.XMLGenerics<List<Motor>>.LoadXML(MotorList, FileName); ;

            return MotorList.Count;
        }

        /// <summary>
        /// Writes the whole shared MotorList and returns the value reported by XMLGenerics.
        /// </summary>
        public static int StoreXML(string FileName)
        {
            return DRASATOR.DlStKit.BaseLib.XML.XMLGenerics<List<Motor>>.StoreXML(MotorList, FileName); 

        }

        /// <summary>
        /// Set from the DrivePower CSV column through GetDDFFileName, or by any later
        /// GetDDFFileName call with a positive drive power.
        /// </summary>
        public double DrivePower = 0;
        public string DriveSize = "";

        /// <summary>
        /// Shared catalogue: LoadCSV and LoadXML replace its contents, GetMotor searches it and
        /// StoreXML writes it out.
        /// </summary>
        public static List<Motor> MotorList = new List<Motor>();
        #endregion

        /// <summary>
        /// Meaning of each CSV field by its position, as passed to LoadCSV; Ignore lets a column be
        /// skipped.
        /// </summary>
        public enum ColumnTypes
        {
            Ignore,
            IdentNumber,
            Manufacturer,
            Efficiency,
            NumberOfPoles,
            RatedPower50,
            RatedSpeed50,
            RatedCosPhi50,
            RatedCurrent50,
            RatedPower60,
            RatedSpeed60,
            RatedCosPhi60,
            RatedCurrent60,
            AdditionalInfo,
            Description,
            Plant,
            FirmwareFile,
            BinFile,
            IdenticalIdentNumber,
            RatedCurrent50Star,
            RatedCurrent60Star,
            RatedCurrent50Dlt,
            RatedCurrent60Dlt,
            RatedVoltage50Star,
            RatedVoltage50Dlt,
            PTC,
            DrivePower,
            DriveSize,
        }
    }
}
