/*
 * Finds the current motor and drive type from ident numbers kept as database parameters. Motors
 * are looked up in the static Motor.MotorList, which is loaded from an XML file. Drive type codes
 * are resolved through a drive-list file. The constructor loads the motor list once, and later
 * instances reuse it unless a reload is forced. GetDDFFileName combines the two lookups: the motor
 * builds the name and the drive type supplies the power value. Both list-file names come from
 * application config with defaults. A name not found as given is retried under the execution
 * directory.
 */
using System;
using System.IO;
using DRASATOR.DlStKit.BaseLib.Converter;
using DRASATOR.DlStKit.BaseLib.Misc;
using DRASATOR.DlStKit.IBaseLib;
using DRASATOR.DlStKit.IBaseLib.Logging;
using DRASATOR.DlStKit.IBaseLib.Parameter;
using DRASATOR.DlStKit.PumpWare.Lib.KnowledgePD;

namespace DRASATOR.DlStKit.PumpWare.Lib.SAP
{
    public class SAPDriveAndMotorManager : SimpleObjectFactoryUser
    {
        /// <summary>
        /// These are the config keys for the list-file names; the values read under them may be
        /// relative paths.
        /// </summary>
        public static string StrToken_MotorListFileName = "DRASATOR.DlStKit.PumpWare.Lib.SAP.SAPDriveAndMotorManager.MotorListFileName";
        public static string StrToken_DriveListFileName = "DRASATOR.DlStKit.PumpWare.Lib.SAP.SAPDriveAndMotorManager.DriveListFileName";

        /// <summary>
        /// Drive index 1 uses the GRUNDGERAET2 token. Any other index uses the first-drive tokens.
        /// Token2 is both a fallback when reading and a second target when writing.
        /// </summary>
        public static string Drive1_IdentNumberToken1 = "PP_MATNR_GRUNDGERAET1";
        public static string Drive1_IdentNumberToken2 = "PP_MATNO_CNTRL_UNIT";
        public static string Drive2_IdentNumberToken1 = "PP_MATNR_GRUNDGERAET2";

        public static string Motor_IdentNumberToken1 = "PP_MATNR_MOTOR";
        public static string Motor_IdentNumberToken2 = "PP_MATNO_MTR";

        /// <summary>
        /// Both fields are overwritten as a side effect of GetCurrentMotor and GetCurrentDriveType,
        /// so they hold the last ident number read.
        /// </summary>
        public string DriveIdentNumber = "";
        public string MotorIdentNumber = "";

        public SAPDriveAndMotorManager(IObjectFactory iObjFactory)
        {
            setIObjectFactory(iObjFactory);

            LoadMotorList(false);
            LoadDriveList(false);
        }

        /// <summary>
        /// Returns "" unless both the motor and the drive type resolve. The drive's Leistung text
        /// is converted to a double before it is passed on.
        /// </summary>
        public string GetDDFFileName(int DriveIndex, string Language, string Version, bool bRegExpression)
        {
            string Name = "";
            Motor m = GetCurrentMotor();
            PDTypeCode d = GetCurrentDriveType(DriveIndex);

            if (m != null && d != null)
            {
                Name = m.GetDDFFileName(Language, Version, FloatConverter.ToDouble(d.Leistung));
            }
            return Name;
        }

        public int LoadDriveList(bool bLoadAllways)
        {
            int ErrNo = 0;

            return ErrNo;
        }

        /// <summary>
        /// Both tokens are joined with "/" into one parameter name, with "" as the default. The
        /// result is null if the list is empty or has no match.
        /// </summary>
        public Motor GetCurrentMotor()
        {
            Motor m = null;

            MotorIdentNumber = _IParameterHandler.GetParam(Motor_IdentNumberToken1 + "/" + Motor_IdentNumberToken2, "", ParameterSource.PS_Database);
            m = GetMotor(MotorIdentNumber);

            return m;
        }

        public PDTypeCode GetCurrentDriveType(int DriveIndex)
        {
            PDTypeCode pdtc = null;
            string P1 = Drive1_IdentNumberToken1;
            string Error = "";
            // Only index 1 selects the second drive. Indexes 0, 2 and negative values all read the
            // first drive.
            if (DriveIndex == 1)
            {
                P1 = Drive2_IdentNumberToken1;
            }
            DriveIdentNumber = _IParameterHandler.GetParam(P1, "", ParameterSource.PS_Database);
            // The fallback applies to every index. For example, with DriveIndex 1 and GRUNDGERAET2
            // empty, the control-unit number of the first drive is used.
            if (DriveIdentNumber == "")
            {
                DriveIdentNumber = _IParameterHandler.GetParam(Drive1_IdentNumberToken2, "", ParameterSource.PS_Database);
            }

            string TypeCode = "";
            string DriveListFileName = _IParameterHandler.GetParam(StrToken_DriveListFileName, "Materialnummern_PumpDrive.csv", ParameterSource.PS_AppConfig);
            // A name that does not exist relative to the working directory is prefixed with the
            // execution directory and a backslash.
            if (!File.Exists(DriveListFileName))
            {
                string ExecPath = _IParameterHandler.GetParam("FrameWorkExecutionDirectoryDeviceApplication", ".", ParameterSource.PS_Application);
                ExecPath += "\\" + DriveListFileName;
                DriveListFileName = ExecPath;
            }

            // Returns null when the drive list file is found in neither place, or when the ident
            // number gives no valid type code there.
            if (File.Exists(DriveListFileName))
            {
                // The object is created with an empty type code. Its lookup result decides whether
                // it is returned, and the Error text it fills is not used further.
                pdtc = new PDTypeCode(TypeCode);
                TypeCode = pdtc.GetTypeCodeOrIdentNumber(DriveIdentNumber, "", DriveListFileName, "1150", ref Error);
                if (!pdtc.IsValid(TypeCode))
                {
                    pdtc = null;
                }
            }

            return pdtc;
        }

        /// <summary>
        /// Uses the handler and client held by the base class.
        /// </summary>
        public int SetCurrentDriveIdentNumber(string IdentNumber, int DriveIndex)
        {
            return SetCurrentDriveIdentNumber(IdentNumber, DriveIndex, _IParameterHandler2, _IParameterHandlerClient);
        }

        public static int SetCurrentDriveIdentNumber(string IdentNumber, int DriveIndex, IParameterHandler2 iParameterHandler2, IParameterHandlerClient iPHClient)
        {
            // The parameter handler's code is returned; for the first drive the first write's
            // code unless it is OK.
            int rc = Resources.Constants.CommonErrorCodes.E_Common;
            // Both first-drive writes always run, even when the first one fails, so reading either
            // token later finds the same number.
            if (DriveIndex == 1)
            {
                rc = iParameterHandler2.SetParam(iPHClient, Drive2_IdentNumberToken1, IdentNumber, ParameterSource.PS_Database);
            }
            else
            {
                rc = iParameterHandler2.SetParam(iPHClient, Drive1_IdentNumberToken1, IdentNumber, ParameterSource.PS_Database);
                int rc2 = iParameterHandler2.SetParam(iPHClient, Drive1_IdentNumberToken2, IdentNumber, ParameterSource.PS_Database);
                if (rc == Resources.Constants.CommonErrorCodes.OK)
                {
                    rc = rc2;
                }
            }

            return rc;
        }

        /// <summary>
        /// An empty list short-circuits to null without asking Motor.
        /// </summary>
        public static Motor GetMotor(string IdentNumber)
        {
            Motor m = null;

            if (Motor.MotorList.Count > 0)
            {
                m = Motor.GetMotor(IdentNumber);
            }

            return m;
        }

        /// <summary>
        /// Loads only when the shared list is empty or bLoadAllways is true. Load failures are
        /// logged rather than thrown. The return value is the list size, so 0 means no motors are
        /// available.
        /// </summary>
        public int LoadMotorList(bool bLoadAllways)
        {
            if (Motor.MotorList.Count == 0 || bLoadAllways)
            {
                string MotorListFileName = _IParameterHandler.GetParam(StrToken_MotorListFileName, "Identnummern_Motoren.xml", ParameterSource.PS_AppConfig);
                if (!File.Exists(MotorListFileName))
                {
                    string ExecPath = _IParameterHandler.GetParam("FrameWorkExecutionDirectoryDeviceApplication", ".", ParameterSource.PS_Application);
                    ExecPath += "\\" + MotorListFileName;
                    MotorListFileName = ExecPath;
                }

                try
                {
                    LoadMotorList(MotorListFileName);
                }
                catch (Exception Err)
                {
                    _ILogMonitor2.LogException(this.ToString() + ".LoadMotorList()", Err);
                }
            }

            return Motor.MotorList.Count;
        }

        /// <summary>
        /// Throws when the file is missing or its name does not end in "xml", which is checked
        /// without regard to case. For example, "motors.XML" loads and "motors.csv" throws.
        /// </summary>
        public static void LoadMotorList(string FileName)
        {
            if (File.Exists(FileName))
            {
                if (FileName.ToLower().EndsWith("xml"))
                {
                    Motor.LoadXML(FileName);
                }
                else
                {
                    throw new Exception("Loading Motorlist from csv not really implemented");
                }
            }
            else
            {
                throw new Exception(FileName + " does not exist");
            }
        }
    }
}
