/*
 * Builds file names for REEL drive firmware from board, drive size, production location, motor
 * power, nominal speed and an FWDate text, either as a plain name or as a regular expression
 * pattern. The enums carry the numbers or characters written into the name. GetFirmwareName calls
 * GetFirmwareName2 with regex output switched off. The name is assembled left to right: "p", board
 * number, size char, a three-char power and location block, a speed letter, the FWDate text and
 * the extension.
 */
using System;

namespace DRASATOR.DlStKit.PumpWare.Lib.KnowledgePD
{
    /// <summary>
    /// Klasse stellt die wissensbasisabhängigen Informationen zusammen, aus denen der Dateiname
    /// einer FW für eine REEL-Umrichter zusammengesetzt wird.
    /// </summary>
    public class PDREELDriveFWName
    {
        /// <summary>
        /// The enum value itself, 5802, is written into the name as decimal digits.
        /// </summary>
        public enum BoardType
        {
            B5802 = 5802,
        }
        public enum DriveSizeType
        {
            /// <summary>
            /// The enum values are the characters written into the file name.
            /// </summary>
            DS_1 = '1',
            DS_2 = '2',
            DS_3 = '3',
            DS_4 = '4',
            DS_5 = '5',
            DS_6 = '6',
            DS_7 = '7',
            DS_8 = '8',
            DS_9 = '9',
            DS_A = 'A',
            DS_B = 'B',
            DS_C = 'C',
            DS_D = 'D',
            DS_E = 'E',
            DS_F = 'F',
            DS_G = 'G',
        }
        /// <summary>
        /// The char value is placed in the power block. anyWhere writes '.', which in the regex
        /// form matches any character at that position.
        /// </summary>
        public enum ProductionLocationType
        {
            Halle = 'h',
            Koncar = 'k',
            anyWhere = '.',
        }
        /// <summary>
        /// Only RPM_1500 is told apart: it writes 'a', and every other value, RPM_3000 included,
        /// writes 'b'.
        /// </summary>
        public enum NominalSpeedType
        {
            RPM_3000 = 3000,
            RPM_1500 = 1500,
        }

        // Erlaubte Größen (Nennleistung) der Motoren 
        public static double[] StandardDrivePower = new double[] { 0.55, 0.75, 1.1, 1.5, 2.2, 3, 4, 5.5, 7.5, 11, 15, 18.5, 22, 30, 37, 45 };
        // technnische Baugrößen der REEL Umrichter
        public static char[] StandardDriveSize = new char[] { '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F', 'G' };
        // technische Baugröße der REEL Umrichter (enum Darstellung)
        public static DriveSizeType[] StandardDriveSizeType = new DriveSizeType[] { DriveSizeType.DS_1, 
                                                                                    DriveSizeType.DS_2, 
                                                                                    DriveSizeType.DS_3, 
                                                                                    DriveSizeType.DS_4, 
                                                                                    DriveSizeType.DS_5,
                                                                                    DriveSizeType.DS_6,
                                                                                    DriveSizeType.DS_7,
                                                                                    DriveSizeType.DS_8,
                                                                                    DriveSizeType.DS_9,
                                                                                    DriveSizeType.DS_A,
                                                                                    DriveSizeType.DS_B,
                                                                                    DriveSizeType.DS_C,
                                                                                    DriveSizeType.DS_D,
                                                                                    DriveSizeType.DS_E,
                                                                                    DriveSizeType.DS_F,
                                                                                    DriveSizeType.DS_G};

        /// <summary>
        /// Methode für die Erzeugung eines Dateinamens aus generischen Parametern.
        /// </summary>
        /// <param name="Board"></param>
        /// <param name="Size"></param>
        /// <param name="Location"></param>
        /// <param name="MotorPower"></param>
        /// <param name="Speed"></param>
        /// <param name="FWDate"></param>
        /// <returns></returns>
        public static string GetFirmwareName(BoardType Board,
                                             DriveSizeType Size,
                                             ProductionLocationType Location,
                                             double MotorPower,
                                             NominalSpeedType Speed,
                                             string FWDate)
        {
            // Always produces the literal form, with a plain dot before the extension.
            return GetFirmwareName2(Board, Size, Location, MotorPower, Speed, FWDate, false);
        }

        /// <summary>
        /// Erzeugung des Dateinames mit oder ohne regulärem Ausdruck.
        /// </summary>
        /// <param name="Board"></param>
        /// <param name="Size"></param>
        /// <param name="Location"></param>
        /// <param name="MotorPower"></param>
        /// <param name="Speed"></param>
        /// <param name="FWDate"></param>
        /// <param name="bRegex"></param>
        /// <returns></returns>
        public static string GetFirmwareName2(BoardType Board,
                                              DriveSizeType Size,
                                              ProductionLocationType Location,
                                              double MotorPower,
                                              NominalSpeedType Speed,
                                              string FWDate,
                                              bool bRegex)
        {
            // Example: B5802, DS_5, Halle, 22, RPM_1500 gives "p58025" + "22h" + "a" + FWDate +
            // ".s".
            string RetVal = "p";

            RetVal += ((int)Board).ToString("d");
            RetVal = RetVal + (char)Size;

            // Both branches below overwrite all three X chars.
            char[] chPower = "XXX".ToCharArray();

            //---------- Motorleistung 
            if (MotorPower > 10)
            {
                // Above 10, the block holds the tens and units digits of the whole number and then
                // the location char. Adding 0x30 turns a digit 0 to 9 into its ASCII char. So 18.5
                // gives '1' and '8', and the fraction is dropped.
                chPower[0] = (char)System.Convert.ToByte((int)(MotorPower / 10) + 0x30);
                chPower[1] = (char)System.Convert.ToByte((int)(MotorPower % 10) + 0x30);
                chPower[2] = (char)Location;
            }
            else
            {
                // Up to 10, the location sits between the whole digit and the first decimal digit.
                // So 5.5 gives "5h5" and 0.75 gives "0h7", with the hundredths cut off. The
                // (MotorPower*10)/10 step yields MotorPower again before the int cast.
                chPower[0] = (char)(System.Convert.ToByte((int)((MotorPower * 10) / 10)) + 0x30);
                chPower[2] = (char)(System.Convert.ToByte((int)((MotorPower * 10) % 10)) + 0x30);
                chPower[1] = (char)Location;
            }

            RetVal += new string(chPower);


            //--------------- Nominal Speed 
            if (Speed == NominalSpeedType.RPM_1500)
            {
                RetVal += "a";
            }
            else
            {
                RetVal += "b";
            }

            // -------------- FW-Date
            RetVal += FWDate;

            //--------------------------- FileExtension
            if (bRegex)
            {
                // In regex mode, the dot before the extension sits in a character class so it
                // matches only a literal dot. The FWDate text is appended unescaped in both modes.
                RetVal += @"[.]";
            }
            else
            {
                RetVal += @".";
            }
            RetVal += "s";

            return RetVal;
        }
    }
}
