/*
 * Derives and rewrites pump-meter parameters in the shared parameter handler from order attributes
 * that are already loaded there. SetDeviceSpecificParameterSettings is the entry point and runs
 * the steps in a fixed order, because later steps read values that earlier steps write. For
 * example, checkFigure0Pumps may fill in motor speed and power, which the curve steps then read.
 * doBUG7040 writes the PMPDOrder flag that doBUG7736 reads afterwards. The static helpers take
 * their handlers and log monitor as arguments, while the instance methods use the handler fields
 * inherited from the base class. Separately, ConvertSAPParameters and CollectDBData fill a lazily
 * parsed menu structure's parameter list with values from the handler.
 */
using System;

using DRASATOR.DlStKit.IBaseLib;
using DRASATOR.DlStKit.IBaseLib.Parameter;
using DRASATOR.DlStKit.IBaseLib.Logging;
using DRASATOR.DlStKit.BaseLib;
using DRASATOR.DlStKit.BaseLib.Misc;
using DRASATOR.DlStKit.BaseLib.ErrorHandling;
using DRASATOR.DlStKit.BaseLib.Converter;
using DRASATOR.DlStKit.BaseLib.DeviceDBHelper;
using DRASATOR.DlStKit.PumpWare.Lib.Knowledge;
using DRASATOR.DlStKit.PumpWare.Lib.MenuStructur;
using DRASATOR.DlStKit.PumpWare.Interfaces;
using DRASATOR.DlStKit.Resources.Constants;
using DRASATOR.IDBConnection;

namespace DRASATOR.DlStKit.PumpWare.Lib.PumpMeter.Knowledge
{
	/// <summary>
	/// retrieves specific data from order data (orderdata.xml or oracle from sap) 
	/// related to different pumps
	/// </summary>
	public class PumpMeterSpezific : SimpleObjectFactoryUser
	{
		private const string _NOT_AVAILABLE = "not available";
		
		/// <summary>
		/// Number of points per curve that doRotationRecalculation rescales. doKennlinienkorrektur
		/// uses its own fixed count of 7 and does not read this field.
		/// </summary>
		public int MaxCurvePoints = 7;
		int ErrorCounter = 0;
		/// <summary>
		/// Created and parsed on first use by ConvertSAPParameters or CollectDBData, then shared by
		/// both for the life of this instance.
		/// </summary>
		MenuStructureHandler mMenuStructureHandler = null;
		/// <summary>
		/// A manual-reset event that starts unsignalled; ConvertSAPParameters resets it on every
		/// call.
		/// </summary>
		System.Threading.EventWaitHandle hEvent = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);			
		/// <summary>
		/// Becomes true after the first complete fill of the parameter list, so later CollectDBData
		/// calls only return the count and do not overwrite DBValue again.
		/// </summary>
		bool bDBDataCollected = false;

		/// <summary>
		/// Calls several functions to retrieve pump type specific target parameters
		/// </summary>
		public int SetDeviceSpecificParameterSettings()
		{
			// Stays -1 if the handler does not support IParameterHandler2 or if a caught exception
			// interrupts the sequence; it is set to 0 only after every step has run.
			int iResult = -1;
			
			try {
				
				// The rest of the method needs the extended interface for SetParam, so the plain
				// handler is cast here; a handler without it makes the method return -1 without
				// changing anything.
				_IParameterHandler2 = _IParameterHandler as IParameterHandler2;
				
				// Registers an application client only once per instance; later calls reuse the
				// client stored in the field.
				if (_IParameterHandler2 != null && _IParameterHandlerClient == null) {				
					_IParameterHandlerClient = _IParameterHandler2.Register(ParameterHandlerClientType.PHC_Application, _IObjectFactory);
				}
				
				// The six weighting defaults are 100, 100, 80, 10, 0 and 0 for K0 through K5,
				// written as strings.
				if (_IParameterHandler2 != null) {
					// set default values for QWeighting
					_IParameterHandler2.SetParam(_IParameterHandlerClient, "DRASATOR_Q_WEIGHTING_K0", "100", ParameterSource.PS_AppConfig);
					_IParameterHandler2.SetParam(_IParameterHandlerClient, "DRASATOR_Q_WEIGHTING_K1", "100", ParameterSource.PS_AppConfig);
					_IParameterHandler2.SetParam(_IParameterHandlerClient, "DRASATOR_Q_WEIGHTING_K2", "80", ParameterSource.PS_AppConfig);
					_IParameterHandler2.SetParam(_IParameterHandlerClient, "DRASATOR_Q_WEIGHTING_K3", "10", ParameterSource.PS_AppConfig);
					_IParameterHandler2.SetParam(_IParameterHandlerClient, "DRASATOR_Q_WEIGHTING_K4", "0", ParameterSource.PS_AppConfig);
					_IParameterHandler2.SetParam(_IParameterHandlerClient, "DRASATOR_Q_WEIGHTING_K5", "0", ParameterSource.PS_AppConfig);
	
					// Runs first because it may write RTD_FRQNC, MTR_EFFCTV_SPD_50/60 and
					// RTD_PWR_50/60, which the two curve steps below read.
					checkFigure0Pumps(_IParameterHandler2);
					
					// Must run before doKennlinienkorrektur: if motor and pump speed differ, it
					// rescales the curve points and sets RTTNL_SPD_PUMP to the motor speed, so the
					// correction sees matching speeds.
					prepareKennLinienKorrektur(_IParameterHandler2);
					doKennlinienkorrektur(_IParameterHandler2);
					doHeadDeltaZ();
					doEFFTolerance();
					// calculate tube diameter at pump outlet
					doDMTR_OUTLT_1M1();
					
					doInnerDiameterOfTubes(_IParameterHandler2,
					                       _IParameterHandlerClient,
					                       _ILogMonitor);

					// Only changes the two display-range parameters when both currently hold the
					// same value.
					doPRSSR_GG_RLTV_DSPL_RNG_MAX_DNx();

					_ILogMonitor.AddLogEntry(LogFilter.ILMF_Info,
					                        "change value because of BUG {0}\r\n",
					                        new Object[] { 6246 },
					                        LogTarget.ILMT_Default);
					// Forces the analog output parameter to the token constant named for 4 to 20
					// mA, whatever the order data held.
					_IParameterHandler2.SetParam(_IParameterHandlerClient,
					                            PN_DBToken.DBT_DRASATOR_ANALOG_OUTPUT,
					                            PN_DBToken.DBT_DRASATOR_ANALOG_OUTPUT_4TO20MA,
					                            ParameterSource.PS_AppConfig);
					_ILogMonitor.AddLogEntry(LogFilter.ILMF_Info,
					                        "change value because of BUG {0}\r\n",
					                        new Object[] { 7025 },
					                        LogTarget.ILMT_Default);
					// Forces the drive frequency at 0 V to "0".
					_IParameterHandler2.SetParam(_IParameterHandlerClient,
					                            PN_DBToken.DBT_DRASATOR_VFD_FREQUENCY_0V, "0",
					                            ParameterSource.PS_AppConfig);

					// Must precede doBUG7736, because the position scan inside it writes the
					// Comprehensive.PMPDOrder flag that doBUG7736 reads.
					doBUG7040(_IObjectFactory);
					doBUG7736(_IObjectFactory);

					// Runs last, so every earlier step that reads CMPNNT_PRDCT_LINE sees the value
					// before zeros are removed.
					CheckCMPNNT_PRDCT_LINE(_ILogMonitor,_IParameterHandler,_IParameterHandler2,_IParameterHandlerClient);

					iResult = 0;
				}
			} catch (BaseException be) {
				// Critical errors are rethrown to the caller, for example one thrown from the
				// curve correction; other BaseExceptions and all other exceptions are only logged,
				// and the method returns -1.
				if (be.CriticalError) {
					throw be;
				} else {
					_ILogMonitor.AddLogEntry(LogFilter.ILMF_Info,
					                        "DRASATOR.DlStKit.DeviceDownLoader.PumpMeter - SetDeviceSpecificParameterSettings caught exception <{0}><{1}>\r\n",
					                        new Object[] { be.Error.ToString(), be.Message },
					                        LogTarget.ILMT_Default);
				}
			} catch (Exception e) {
				_ILogMonitor.AddLogEntry(LogFilter.ILMF_Info,
				                        "DRASATOR.DlStKit.DeviceDownLoader.PumpMeter - SetDeviceSpecificParameterSettings caught exception <{0}>\r\n",
				                        new Object[] { e.Message },
				                        LogTarget.ILMT_Default);
			}			
			
			return iResult;
		}
		
		/// <summary>
		/// Looks up the inner tube diameters for connections 1 and 2 from a CSV table, keyed by
		/// nominal pressure (PN) and connection size (DN). It returns CommonErrorCodes.OK if the
		/// table loaded and CommonErrorCodes.E_Common if it did not.
		/// </summary>
		public static int doInnerDiameterOfTubes(IParameterHandler2 iParameterHandler2
		                                         ,IParameterHandlerClient iPHC
		                                         ,ILogMonitor iLogMonitor)
		{
			int iResult = CommonErrorCodes.E_Common;
			
			DiameterTubes dt = new DiameterTubes();
			IParameterHandler iParameterHandler = iParameterHandler2 as IParameterHandler;			
			// The configuration key is built from the table object's ToString text plus
			// ".InnerDiameterTubesFile"; if that key is not set, the file in the working directory
			// is used.
			string strPath = iParameterHandler.GetParam(dt.ToString() + ".InnerDiameterTubesFile",
			                                            ".\\InnerDiameterTubes.csv",
			                                            ParameterSource.PS_AppConfig);
			
			// Only a positive Load result counts as a loaded table; zero or a negative result
			// skips both lookups and leaves the diameters untouched.
			iResult = dt.Load(strPath);
			
			if (iResult > 0) {
				
				iLogMonitor.AddLogEntryLine(LogFilter.ILMF_Info,
				                            "doInnerDiameterOfTubes...",
				                            null,
				                            LogTarget.ILMT_Default);
				
				string strPN = iParameterHandler.GetParam(PN_DBToken.DBT_NMNL_PRSSR_PN1,
				                                          "",
				                                          ParameterSource.PS_AppConfig);
				
				string strDN = iParameterHandler.GetParam(PN_DBToken.DBT_CNNCTN_SIZE_DN1,
				                                          "",
				                                          ParameterSource.PS_AppConfig);
				
				// Missing PN or DN parameters come back as empty strings and are passed on as they
				// are; the lookup decides what they match.
				string strIDia = dt.GetInnerDiameter(strPN, strDN);
				
				// An empty lookup result means no match, so the existing DMTR_DN1 value is kept
				// rather than cleared.
				if (strIDia != "") {
					iParameterHandler2.SetParam(iPHC,
					                            PN_DBToken.DBT_DMTR_DN1,
					                            strIDia,
					                            ParameterSource.PS_AppConfig);
				}

				strPN = iParameterHandler.GetParam(PN_DBToken.DBT_NMNL_PRSSR_PN2,
				                                   "",
				                                   ParameterSource.PS_AppConfig);
				
				strDN = iParameterHandler.GetParam(PN_DBToken.DBT_CNNCTN_SIZE_DN2,
				                                   "",
				                                   ParameterSource.PS_AppConfig);
				
				strIDia = dt.GetInnerDiameter(strPN, strDN);
				
				if (strIDia != "") {
					iParameterHandler2.SetParam(iPHC,
					                            PN_DBToken.DBT_DMTR_DN2,
					                            strIDia,
					                            ParameterSource.PS_AppConfig);
				}
				
				// Close is called only on the path where the table loaded.
				dt.Close();
				
				// Returns OK even if neither lookup found a diameter.
				iResult = CommonErrorCodes.OK;
			}
			
			iLogMonitor.AddLogEntryLine(LogFilter.ILMF_Info,
			                            "doInnerDiameterOfTubes exit with {0}",
			                            new Object[] { iResult },
			                            LogTarget.ILMT_Default);
			
			return iResult;
		}

		/// <summary>
		/// When the order holds both a pump meter and a pump drive, sets DRASATOR_IOMODE_SELECTION
		/// to ANALOG_IN_OUT. All three services come from the object factory, and every exception
		/// is swallowed so this step cannot stop the caller.
		/// </summary>
		public static void doBUG7736(IObjectFactory  iObjFactory)
		{
			// ticket 7736 
			// set IOMODE to ANALOG_IN_OUT in pump meter if a
			// pump meter and a pump drive are connected in one order
			// (simultanteously)
			
			try {
				ILogMonitor iLogMonitor = (ILogMonitor) iObjFactory.getObject("ILogMonitor");
				IParameterHandler iParameterHandler = (IParameterHandler) iObjFactory.getObject("IParameterHandler");
				IParameterHandler2 iParameterHandler2 = (IParameterHandler2) iObjFactory.getObject("IParameterHandler2");
				// Registers its own temporary client rather than using the instance field, because
				// this method is static; the client is unregistered after the write.
				IParameterHandlerClient iPHClient = iParameterHandler2.Register(ParameterHandlerClientType.PHC_Application, iObjFactory);
				
				iLogMonitor.AddLogEntry(LogFilter.ILMF_Info,
				                        "begin change value because of BUG {0}\r\n",
				                        new Object[] { 7736 },
				                        LogTarget.ILMT_Default);
				
				string strPMPDOrder = iParameterHandler.GetParam(Comprehensive.PMPDOrder,
				                                                 "false",
				                                                 ParameterSource.PS_AppConfig);
				
				// Compares case-insensitively with "true" (true.ToString() gives "True"). A
				// missing flag defaults to "false", so nothing is written.
				if (strPMPDOrder.ToLower() == true.ToString().ToLower()) {
					iParameterHandler2.SetParam(iPHClient,
					                            "DRASATOR_IOMODE_SELECTION",
					                            "ANALOG_IN_OUT",
					                            ParameterSource.PS_AppConfig);
				}
				
				// Unregister takes the client by ref, so the local variable may change after this
				// call.
				iParameterHandler2.Unregister(ref iPHClient);
				
				iLogMonitor.AddLogEntry(LogFilter.ILMF_Info,
				                        "end change value because of BUG {0}\r\n",
				                        new Object[] { 7736 },
				                        LogTarget.ILMT_Default);
				
			} catch {
				// we do not want to stop pmdw if this fix does not work
				// that's why we silently cach the exceptions
			}
		}
		
		/// <summary>
		/// Removes the zeros from parameter CMPNNT_PRDCT_LINE
		/// if it is longer than three characters
		/// </summary>
		public static int CheckCMPNNT_PRDCT_LINE(ILogMonitor iLogMonitor,
		                                         IParameterHandler iParameterHandler,
		                                         IParameterHandler2 ip2,
		                                         IParameterHandlerClient iPHC)
		{
			// Always returns OK; the method has no failure path of its own.
			int iResult = (int)ErrorCode.OK;

			// A missing parameter reads as "", which is not longer than 3, so nothing is written.
			string strValueIn = iParameterHandler.GetParam("CMPNNT_PRDCT_LINE",
			                                               "",
			                                               ParameterSource.PS_AppConfig);
			
			// Only values longer than three characters are changed. For example, "ABC0" becomes
			// "ABC", while "A0B" stays as it is because its length is 3.
			if (strValueIn.Length > 3) {
				// Removes every '0' in the string, not only leading ones, so "1020" becomes "12".
				string strValueOut = strValueIn.Replace("0", "");
				ip2.SetParam(iPHC,
				             "CMPNNT_PRDCT_LINE",
				             strValueOut,
				             ParameterSource.PS_AppConfig);
				
				iLogMonitor.AddLogEntry(LogFilter.ILMF_Info,
				                        "CheckCMPNNT_PRDCT_LINE: corrected <{0}> to <{1}> because it was too long for PM",
				                        new Object[] { strValueIn, strValueOut },
				                        LogTarget.ILMT_Default);
			}
			
			return iResult;
		}

		/// <summary>
		/// Bug 7040: die Parameter werden neu gesetzt, da in der 
		/// CheckDeviceLinkAndIdentification() die DL-interne 
		/// CheckDeviceLinkParameters() leere Parameter produziert 
		/// (werden mit ':' gesetzt...)
		/// scheinbar kommt diese Korrektur erst nach dem Setzen der
		/// Parameter (CheckDeviceLinkParameters() läuft im
		/// DownloadDeviceData Thread)
		/// </summary>

		public static void doBUG7040(IObjectFactory  iObjFactory)
		{
			// Scans the order's variant keys for the current position to set the PMPDOrder flag,
			// then copies motor and frequency data into the PDDB parameter names. It first tries
			// the light position details and falls back to a database query. Any exception is
			// logged through ILogMonitor2 if the factory provides one, and is otherwise dropped.
			try
			{
				// get all needed objects
				ILogMonitor iLogMonitor = (ILogMonitor) iObjFactory.getObject("ILogMonitor");
				IParameterHandler iParameterHandler = (IParameterHandler) iObjFactory.getObject("IParameterHandler");
				
				iLogMonitor.AddLogEntry(LogFilter.ILMF_Info,
				                        "begin change value because of BUG {0}\r\n",
				                        new Object[] { 7040 },
				                        LogTarget.ILMT_Default);
				
				// Without an order object, or one that does not implement IKSBOrderVKeys, only the
				// begin and end log entries are written.
				IKSBOrder iDRASATOROrder = (IKSBOrder) iObjFactory.getObject("DRASATOR.IDBConnection.IKSBOrder");
				
				if (iDRASATOROrder != null) {
					IKSBOrderVKeys iVKeys = iDRASATOROrder as IKSBOrderVKeys;
					
					if (iVKeys != null) {
						
						bool bPMFound = false;
						bool bPDFound = false;
						// Defaults to "000100" when no position number is set.
						string strIPos = iParameterHandler.GetParam(PN_DBOrder.DBO_PositionNumber,
						                                            "000100",
						                                            ParameterSource.PS_AppConfig);
						// A six-character position keeps its first four characters and gets a
						// wildcard. For example, "000100" becomes "0001*", so the key query
						// matches every sub-position under it; other lengths are passed unchanged.
						if (strIPos.Length == 6) {
							strIPos = strIPos.Substring(0, 4) + "*";
						}
						
						IParameterHandler2 ip2 = (IParameterHandler2) iParameterHandler;
						IParameterHandlerClient iPHC = ip2.Register(ParameterHandlerClientType.PHC_Application, iObjFactory);
						
						// Both flags start false here, so after this call they reflect only the
						// keys found for this position; the call also writes PMPDOrder.
						OrderVKey[] vKeys = Detect_PM_PD_Position(iLogMonitor, ip2, iPHC, iVKeys, strIPos, ref bPMFound, ref bPDFound);
						
						// The database route runs only when the light details route returns false,
						// that is, when it could not obtain FREQ_MAX.
						if (!BUG7040ViaLightDetails(iObjFactory, iLogMonitor, iParameterHandler, ip2, iPHC)) {
						
							BUG7040ViaIKSBDB(iObjFactory, iLogMonitor, iParameterHandler, ip2, iPHC);
						}
					}
				}
				
				iLogMonitor.AddLogEntry(LogFilter.ILMF_Info,
				                        "end change value because of BUG {0}\r\n",
				                        new Object[] { 7040 },
				                        LogTarget.ILMT_Default);
			}
			catch (Exception e) {
				// The log monitor is fetched again here because the one fetched inside the try
				// block is out of scope.
				ILogMonitor2 ilm2 = (ILogMonitor2)iObjFactory.getObject("ILogMonitor2");
				if (ilm2 != null) {
					ilm2.LogException("doBUG7040", e);
				}
			}
		}
		
		/// <summary>
		/// Copies impeller diameter, pole count, frequency, power, density and motor speed from
		/// order parameters into PDDB parameter names, then tries to read FREQ_MAX from the light
		/// position details object. It returns true only if that object exists and FREQ_MAX was
		/// read, which tells doBUG7040 to skip the database fallback.
		/// </summary>
		private static bool BUG7040ViaLightDetails(IObjectFactory  iObjFactory,
		                                           ILogMonitor iLogMonitor,
		                                           IParameterHandler iParameterHandler,
		                                           IParameterHandler2 ip2,
		                                           IParameterHandlerClient iPHC)
		{
			bool bResult = false;
			string strVal = "";
			
			strVal = iParameterHandler.GetParam("HDRLC_IMPLLR_DMTR/PP_LFRD_AB",
			                                    "",
			                                    ParameterSource.PS_AppConfig);
			
			// Each value is passed through FloatConverter with 0 decimals before it is written, as
			// are the pole count and frequency below.
			strVal = FloatConverter.StringToString(strVal, 0);
			ip2.SetParam(iPHC,
			             PDDatabaseFT.PDDB_Data_rdiameter,
			             strVal,
			             ParameterSource.PS_AppConfig);
			// OMEGA-Ticket 7040: modify parameter for pcode computation of PMPD
			strVal = iParameterHandler.GetParam("MTR_POLE_NMBR/PP_POLZAHL",
			                                    "",
			                                    ParameterSource.PS_AppConfig);
			
			strVal = FloatConverter.StringToString(strVal, 0);
			ip2.SetParam(iPHC, PDDatabaseFT.PDDB_Data_IPOLES, strVal, ParameterSource.PS_AppConfig);
			
			strVal = iParameterHandler.GetParam("RTD_FRQNC/PP_FREQ",
			                                    "",
			                                    ParameterSource.PS_AppConfig);
			
			ip2.SetParam(iPHC,
			             PDDatabaseFT.PDDB_Data_RFREQUENCY,
			             strVal,
			             ParameterSource.PS_AppConfig);
			
			// The frequency is read a second time and written again in converted form; this second
			// write is the value left in the parameter, and it drives the 50/60 choice below.
			strVal = iParameterHandler.GetParam("RTD_FRQNC/PP_FREQ",
			                                    "",
			                                    ParameterSource.PS_AppConfig);
			
			strVal = FloatConverter.StringToString(strVal, 0);
			ip2.SetParam(iPHC,
			             PDDatabaseFT.PDDB_Data_RFREQUENCY,
			             strVal,
			             ParameterSource.PS_AppConfig);

			// Only an exact "50" selects the 50 Hz power; any other text, including an empty one,
			// selects RTD_PWR_60/PP_MOT_LEIST.
			if (strVal == "50") {
				strVal = iParameterHandler.GetParam("RTD_PWR_50/PP_MOT_LEIST",
				                                    "",
				                                    ParameterSource.PS_AppConfig);
			} else {
				strVal = iParameterHandler.GetParam("RTD_PWR_60/PP_MOT_LEIST",
				                                    "",
				                                    ParameterSource.PS_AppConfig);
			}
			// Power is written with 2 decimals and density with 3 decimals.
			strVal = FloatConverter.DoubleToString(FloatConverter.ToDouble(strVal), 2);
			ip2.SetParam(iPHC,
			             PDDatabaseFT.PDDB_Data_rpower,
			             strVal,
			             ParameterSource.PS_AppConfig);
			strVal = iParameterHandler.GetParam("CMPNNT_DSCRPTN",
			                                    "",
			                                    ParameterSource.PS_AppConfig);
			// Density defaults to "1,0" when no value is set.
			strVal = iParameterHandler.GetParam("DICHTE",
			                                    "1,0",
			                                    ParameterSource.PS_AppConfig);
			
			strVal = FloatConverter.DoubleToString(FloatConverter.ToDouble(strVal), 3);
			ip2.SetParam(iPHC,
			             PDDatabaseFT.PDDB_Data_rdensity,
			             strVal,
			             ParameterSource.PS_AppConfig);
			
			// The 50 Hz motor speed is preferred; the 60 Hz speed is used only if the 50 Hz one is
			// empty.
			strVal = iParameterHandler.GetParam("MTR_EFFCTV_SPD_50",
			                                    "",
			                                    ParameterSource.PS_AppConfig);

			if (strVal == "") {
				strVal = iParameterHandler.GetParam("MTR_EFFCTV_SPD_60",
				                                    "",
				                                    ParameterSource.PS_AppConfig);
			}

			// If both speeds are empty, motorrotation is left unchanged rather than set to zero.
			if (strVal != "") {
				strVal = FloatConverter.DoubleToString(FloatConverter.ToDouble(strVal), 0);
				ip2.SetParam(iPHC,
				             PDDatabaseFT.PDDB_Data_motorrotation,
				             strVal,
				             ParameterSource.PS_AppConfig);
			}

			// omega LR #7142
			IKSBOrderPositionDetails iPosDetails = (IKSBOrderPositionDetails) iObjFactory.getObject("PDDatabaseFT.IKSBOrderPositionDetailsLight");
			
			// The factory may return null here; the method then returns false.
			if (iPosDetails != null) {
				if (iPosDetails.GetAttributeValue("FREQ_MAX",
				                                  -1,
				                                  ref strVal) == DBError.OK) {
					
					ip2.SetParam(iPHC,
					             "FREQ_MAX",
					             strVal,
					             ParameterSource.PS_AppConfig);
					
					// strVal is passed by ref and CalculatePDFMax uses it as a scratch buffer, so
					// after this call strVal no longer holds FREQ_MAX. FREQ_MAX has already been
					// written above.
					CalculatePDFMax(iLogMonitor, iPosDetails, ref strVal);
					
					bResult = true;
				}
			}
			
			return bResult;
		}

		/// <summary>
		/// Fallback route: connects to the database named by ParameterName_Database.DBT_MSA_PDFT,
		/// loads the order from the complete order-argument string, and reads FREQ_MAX for the
		/// current position. Each step runs only if the previous one returned DBError.OK or was
		/// valid. It unregisters the client it was given and returns that client variable.
		/// </summary>
		private static IParameterHandlerClient BUG7040ViaIKSBDB(IObjectFactory  iObjFactory,
		                                                        ILogMonitor iLogMonitor,
		                                                        IParameterHandler iParameterHandler,
		                                                        IParameterHandler2 ip2,
		                                                        IParameterHandlerClient iPHC)
		{
			// 2. compute "FREQ_MAX" from SAP-Oracle Table tuned PMPD-Oracle Table MAX_FREQUENCY
			
			IKSBDB iKSBDB = (IKSBDB) iObjFactory.getObject("DRASATOR.IDBConnection.IKSBDB." + ParameterName_Database.DBT_MSA_PDFT);
			
			if (iKSBDB != null) {
				// Connect receives an empty string as its argument.
				if (iKSBDB.Connect("") == DBError.OK) {
					((IKSBDB2)iKSBDB).OrderInputParams.InputParameter[0].Contents = iParameterHandler.GetParam(PN_DBOrder.DBO_CompleteDBOrderArguments,
					                                            "",
					                                            ParameterSource.PS_AppConfig);
					
					// The first input parameter validates the argument string; if it is invalid,
					// no order is queried and only the unregister below runs.
					if (((IKSBDB2)iKSBDB).OrderInputParams.InputParameter[0].ContentsValid) {
						IKSBOrder iDRASATOROrder = null;

						if (iKSBDB.GetOrder("", ref iDRASATOROrder) == DBError.OK) {
							IKSBOrderPositionDetails iPosDetails = null;

							// Looks up the position by the full position number, with no wildcard
							// and an empty default, unlike the shortened pattern used for the
							// variant keys.
							if (iDRASATOROrder.GetOrderPositionDetails(iParameterHandler.GetParam(PN_DBOrder.DBO_PositionNumber,
							                                                                 "",
							                                                                 ParameterSource.PS_AppConfig),
							                                      ref iPosDetails) == DBError.OK) {

								// omega LR #7142
								string strValue = "";

								if (iPosDetails.GetAttributeValue("FREQ_MAX", -1, ref strValue) == DBError.OK) {
									
									ip2.SetParam(iPHC,
									             "FREQ_MAX",
									             strValue,
									             ParameterSource.PS_AppConfig);
									
									CalculatePDFMax(iLogMonitor, iPosDetails, ref strValue);
								}
							}
						}
					}
				}
			}

			// This unregisters the client that doBUG7040 registered, so it runs whether or not any
			// database step succeeded.
			ip2.Unregister(ref iPHC);
			
			return iPHC;
		}
		
		/// <summary>
		/// Computes the drive frequency as pump speed divided by motor speed times the mains
		/// frequency, rounds it to the nearest ten, and writes only a log entry. The ref string
		/// serves as a reusable buffer for attribute reads, and the caller sees the last attribute
		/// read.
		/// </summary>
		private static void CalculatePDFMax(ILogMonitor iLogMonitor,
		                                    IKSBOrderPositionDetails iPosDetails,
		                                    ref string strValue)
		{
			double dFU1 = 50;
			
			// Mains frequency defaults to 50 and becomes 60 only when RTD_FRQNC reads exactly
			// "60".
			if (iPosDetails.GetAttributeValue("RTD_FRQNC", -1, ref strValue) == DBError.OK) {
				
				if (strValue == "60") {
					dFU1 = 60;
				}
			}
			
			// The return code is ignored here; if the read fails, strValue keeps whatever the
			// previous read left in it.
			iPosDetails.GetAttributeValue("RTTNL_SPD_PUMP", -1, ref strValue);
			double dPumpSpeed = FloatConverter.ToDouble(strValue);
			double dMotorSpeed = 0.0;
			double dResult = 0.0;
			
			if (dFU1 == 50) {
				if (iPosDetails.GetAttributeValue("MTR_EFFCTV_SPD_50",
				                                  -1,
				                                  ref strValue) == DBError.OK) {
					dMotorSpeed = FloatConverter.ToDouble(strValue);
				}
			} else {
				if (iPosDetails.GetAttributeValue("MTR_EFFCTV_SPD_60",
				                                  -1,
				                                  ref strValue) == DBError.OK) {
					dMotorSpeed = FloatConverter.ToDouble(strValue);
				}
			}
			
			// Worked example: pump speed 2900 and motor speed 2950 at 50 Hz give 2900/2950*50 =
			// 49.15, which rounds away from zero to 49.
			dResult = Math.Round(dPumpSpeed / dMotorSpeed * dFU1, 0, MidpointRounding.AwayFromZero);
			Int32 l = Convert.ToInt32(dResult);
			
			// runden auf den nächsten 10er Wert
			if ((l % 10) >= 5) {
				// A last digit of 5 or more rounds up to the next ten, otherwise down. So 49 gives
				// 50, 44 gives 40, and 25 (from 1450/2900*50) gives 30.
				l = ((l / 10) + 1) * 10;
				dResult = Convert.ToDouble(l);
			} else {
				l = (l / 10) * 10;
				dResult = Convert.ToDouble(l);
			}
			
			iLogMonitor.AddLogEntry(LogFilter.ILMF_Info,
			                        "Calculation: FU Frequenzwert 10V (round) -> Round({0} / {1} * {2}) = {3} \r\n",
			                        new Object[] { dPumpSpeed, dMotorSpeed, dFU1, dResult },
			                        LogTarget.ILMT_Default);
 		}

		/// <summary>
		/// Sets the pump-meter and pump-drive flags from the variant keys of a position, and writes
		/// Comprehensive.PMPDOrder as "true" only when both were found. Flags are only ever set to
		/// true here, so the caller's starting values count.
		/// </summary>
		private static OrderVKey[] Detect_PM_PD_Position(ILogMonitor iLogMonitor,
		                                                 IParameterHandler2 ip2,
		                                                 IParameterHandlerClient iPHC,
		                                                 IKSBOrderVKeys iVKeys,
		                                                 string Position,
		                                                 ref bool bPMFound,
		                                                 ref bool bPDFound)
		{
			OrderVKey[] vKeys;
			
			if (iVKeys.GetOrderVKeys(Position, out vKeys) == DBError.OK) {
				
				for (int i=0; i<vKeys.Length; i++) {
					// Matching is a case-insensitive substring test; a key containing both words
					// counts only as a pump meter, because this branch is checked first.
					if (vKeys[i].VKey.ToLower().Contains("pumpmeter")) {
						bPMFound = true;
					} else if (vKeys[i].VKey.ToLower().Contains("pmpdrv")) {
						bPDFound = true;
					}
				}
			}
			
			// If the key query fails, both flags keep their incoming values; with the false values
			// doBUG7040 passes, the flag is written as "false".
			if (bPDFound && bPMFound) {
				iLogMonitor.AddLogEntry(LogFilter.ILMF_Info,
				                        "PumpMeter and PumpDrive found in Position {0}\r\n",
				                        new object[] { Position },
				                        LogTarget.ILMT_Default);
				if (ip2 != null) {
					ip2.SetParam(iPHC,
					             Comprehensive.PMPDOrder,
					             "true",
					             ParameterSource.PS_AppConfig);
				}
			} else {
				if (ip2 != null) {
					ip2.SetParam(iPHC,
					             Comprehensive.PMPDOrder,
					             "false",
					             ParameterSource.PS_AppConfig);
				}
			}
			
			return vKeys;
		}

		/// <summary>
		/// Calculate values for virtual motors
		/// For EN733 und ISO2858/5199 Pumps we need a virtual power and motorspeed 
		/// on this Pumps there is no Power and Motor speed in SAP.
		/// We have to calculate a virtual motor speed and power
		/// </summary>
		public void checkFigure0Pumps(IParameterHandler2 iParameterHandler2)
		{
			// Instance wrapper that supplies the client and log monitor from the inherited fields
			// to the static overload.
			checkFigure0Pumps((IParameterHandler) iParameterHandler2, iParameterHandler2, _IParameterHandlerClient, _ILogMonitor);
		}

		/// <summary>
		/// Calculate values for virtual motors
		/// For EN733 und ISO2858/5199 Pumps we need a virtual power and motorspeed 
		/// on this Pumps there is no Power and Motor speed in SAP.
		/// We have to calculate a virtual motor speed and power
		/// </summary>
		public static void checkFigure0Pumps(IParameterHandler iParameterHandler
		                                     , IParameterHandler2 iParameterHandler2
		                                     , IParameterHandlerClient iPHClient, ILogMonitor iLogMonitor)
		{

			// only calculate virtual motor if Motor is unknown and Power = 0.0
			
			// check if virtual motor should be calculated or not...
			string strMtrPwr50 = iParameterHandler.GetParam("RTD_PWR_50"
			                                                , ""
			                                                , ParameterSource.PS_AppConfig);
			// A virtual motor is written only when both power strings are empty or both parse to
			// 0.0; a single known power at either frequency blocks the write.
			string strMtrPwr60 = iParameterHandler.GetParam("RTD_PWR_60"
			                                                , ""
			                                                , ParameterSource.PS_AppConfig);
			string strMP50 = strMtrPwr50;
			string strMP60 = strMtrPwr60;

			
			double dMtrPwr50 = FloatConverter.ToDouble(strMtrPwr50);
			double dMtrPwr60 = FloatConverter.ToDouble(strMtrPwr60);
			
			bool bCalculateVirtMot = false;
			
			if ((strMtrPwr50 == "" && strMtrPwr60 == "") || (dMtrPwr50 == 0.0 && dMtrPwr60 == 0.0)) {
				
				bCalculateVirtMot = true;
			}
			
			// The calculation itself runs in every case and needs the pump speed and the two
			// maximum pump-power values set below.
			DRASATORFigure0Pumps Fig0Pump = new DRASATORFigure0Pumps();
			
			iLogMonitor.AddLogEntry(LogFilter.ILMF_Info,
			                        "begin: change values because of BUG {0}\r\n",
			                        new Object[] { 6813 },
			                        LogTarget.ILMT_Default);
			
			iLogMonitor.AddLogEntry(LogFilter.ILMF_Info,
			                        "calculate values for a virtual motor...\r\n",
			                        new Object[] { 6813 },
			                        LogTarget.ILMT_Default);
			
			// retrieve pump attributes (speed, polezahl)
			// calculate  MTR_EFFCTV_SPD_50 or MTR_EFFCTV_SPD_60 
			// and PP_MOT_LEIST50 or PP_MOT_LEIST60
			//
			Fig0Pump.RTTNL_PUMP_SPD = iParameterHandler.GetParam("RTTNL_SPD_PUMP",
			                                                      "",
			                                                      ParameterSource.PS_AppConfig);
			Fig0Pump.PUMP_PWR_MAX_DUTY_PNT = iParameterHandler.GetParam("PUMP_PWR_MAX_DUTY_PNT",
			                                                            "",
			                                                            ParameterSource.PS_AppConfig);
			Fig0Pump.PUMP_PWR_MAX_CRV = iParameterHandler.GetParam("PUMP_PWR_MAX_CRV",
			                                                       "",
			                                                       ParameterSource.PS_AppConfig);
			// When Calculate returns false, only the begin and end log entries are written.
			if (Fig0Pump.Calculate()) {
				
				// The calculated frequency and pole count go to RTD_FRQNC, PP_POLZAHL and
				// MTR_POLE_NMBR.
				if (bCalculateVirtMot) {
					
					iParameterHandler2.SetParam(iPHClient
					                            , "RTD_FRQNC"
					                            , Fig0Pump.dblFrequency.ToString(), ParameterSource.PS_AppConfig);
					
					iParameterHandler2.SetParam(iPHClient
					                            , "PP_POLZAHL"
					                            , Fig0Pump.dblPoles.ToString(), ParameterSource.PS_AppConfig);

					// OMEGA-Ticket 7040: modify parameter for pcode computation of PMPD
					iParameterHandler2.SetParam(iPHClient
					                            , "MTR_POLE_NMBR"
					                            , Fig0Pump.dblPoles.ToString(), ParameterSource.PS_AppConfig);

					// Speed and power are stored under the key set for the calculated frequency; a
					// frequency other than 50 or 60 leaves speed and power unchanged.
					if (Fig0Pump.dblFrequency == 50) {
						iParameterHandler2.SetParam(iPHClient
						                            , "MTR_EFFCTV_SPD_50"
						                            , Fig0Pump.dblVirtualMotorSPD.ToString(), ParameterSource.PS_AppConfig);

						iParameterHandler2.SetParam(iPHClient
						                            , "RTD_PWR_50"
						                            , Fig0Pump.dblVirtualMotorPWR.ToString(), ParameterSource.PS_AppConfig);
					}
					else if (Fig0Pump.dblFrequency == 60) {
						iParameterHandler2.SetParam(iPHClient
						                            , "MTR_EFFCTV_SPD_60"
						                            , Fig0Pump.dblVirtualMotorSPD.ToString(), ParameterSource.PS_AppConfig);
						
						iParameterHandler2.SetParam(iPHClient
						                            , "RTD_PWR_60"
						                            , Fig0Pump.dblVirtualMotorPWR.ToString(), ParameterSource.PS_AppConfig);
					}
				}
				else {
					// When a real motor power exists, the calculated values are only logged for
					// comparison.
					iLogMonitor.AddLogEntry(LogFilter.ILMF_Info,
					                        "values calculated: RTD_FRQNC={0}; MTR_POLE_NMBR={1}; MTR_EFFCTV_SPD={2}; RTD_PWR={3};\r\nbut change not required\r\n",
					                        new Object[] { Fig0Pump.dblFrequency
					                        		, Fig0Pump.dblPoles, Fig0Pump.dblVirtualMotorSPD,Fig0Pump.dblVirtualMotorPWR },
					                        LogTarget.ILMT_Default);
				}
			}
			
			iLogMonitor.AddLogEntry(LogFilter.ILMF_Info,
			                        "end: change values because of BUG {0}\r\n",
			                        new Object[] { 6813 },
			                        LogTarget.ILMT_Default);
		}

		/// <summary>
		/// If both display-range maxima currently have the same value, which includes both being
		/// the not-available token, each one is recomputed from the material number of the pressure
		/// switch on its side. Otherwise both are left as they are.
		/// </summary>
		public void doPRSSR_GG_RLTV_DSPL_RNG_MAX_DNx()
		
		{
			string PRSSR_GG_RLTV_DSPL_RNG_MAX_DN1
				= _IParameterHandler.GetParam("PRSSR_GG_RLTV_DSPL_RNG_MAX_DN1"
				                             , PN_DBToken.DBT_PARAM_NOTAVAILABLE, ParameterSource.PS_AppConfig);
			
			string PRSSR_GG_RLTV_DSPL_RNG_MAX_DN2
				= _IParameterHandler.GetParam("PRSSR_GG_RLTV_DSPL_RNG_MAX_DN2"
				                             , PN_DBToken.DBT_PARAM_NOTAVAILABLE, ParameterSource.PS_AppConfig);
			
			if (PRSSR_GG_RLTV_DSPL_RNG_MAX_DN1 == PRSSR_GG_RLTV_DSPL_RNG_MAX_DN2) {
				
				// calculate PRSSR_GG_RLTV_DSPL_RNG_MAX_DN1
				
				string PP_MATNO_PRSSR_SWTCH_SCTN_SIDE
					= _IParameterHandler.GetParam("PP_MATNO_PRSSR_SWTCH_SCTN_SIDE"
					                             , PN_DBToken.DBT_PARAM_NOTAVAILABLE, ParameterSource.PS_AppConfig);
				
				// Suction-side switch material goes to DN1 and discharge-side material to DN2.
				int nInletPresure = getPressureFromMaterialNumber(PP_MATNO_PRSSR_SWTCH_SCTN_SIDE);
				
				_IParameterHandler2.SetParam(_IParameterHandlerClient
				                            , PN_DBToken.DBT_PRSSR_GG_RLTV_DSPL_RNG_MAX_DN1
				                            , nInletPresure.ToString(), ParameterSource.PS_AppConfig);
				
				// calculate PRSSR_GG_RLTV_DSPL_RNG_MAX_DN2
				
				string PP_MATNO_PRSSR_SWTCH_DSCH_SIDE
					= _IParameterHandler.GetParam("PP_MATNO_PRSSR_SWTCH_DSCH_SIDE"
					                             , PN_DBToken.DBT_PARAM_NOTAVAILABLE, ParameterSource.PS_AppConfig);
				
				int nOutletPresure = getPressureFromMaterialNumber(PP_MATNO_PRSSR_SWTCH_DSCH_SIDE);
				
				_IParameterHandler2.SetParam(_IParameterHandlerClient
				                            , PN_DBToken.DBT_PRSSR_GG_RLTV_DSPL_RNG_MAX_DN2
				                            , nOutletPresure.ToString(), ParameterSource.PS_AppConfig);
			}
		}
		
		/// <summary>
		/// Maps a pressure-switch material number to an integer pressure through a fixed table; the
		/// comparison is an exact string match on the full 18-character number.
		/// </summary>
		public int getPressureFromMaterialNumber(string MaterialNumber)
		{
			int nPressure = 0;

			// Several material numbers share a pressure value; an unknown or not-available number
			// returns 0, which doPRSSR_GG_RLTV_DSPL_RNG_MAX_DNx then writes as "0".
			switch(MaterialNumber) {
				case "000000000001146895":  nPressure = 3;
					break;
				case "000000000001146960":  nPressure = 3;
					break;
				case "000000000001146896":  nPressure = 10;
					break;
				case "000000000001146961":  nPressure = 10;
					break;
				case "000000000001146897":  nPressure = 16;
					break;
				case "000000000001146962":  nPressure = 16;
					break;
				case "000000000001146957":  nPressure = 16;
					break;
				case "000000000001146963":  nPressure = 25;
					break;
				case "000000000001146898":  nPressure = 25;
					break;
				case "000000000001146958":  nPressure = 25;
					break;
				case "000000000001146965":  nPressure = 40;
					break;
				case "000000000001146959":  nPressure = 40;
					break;
				default: break;
			}
			
			return nPressure;
		}
		
		/// <summary>
		/// calculate tube diameter at pump outlet
		/// </summary>
		private void doDMTR_OUTLT_1M1()
		{
			string strValue
				= _IParameterHandler.GetParam(PN_DBToken.DBT_DMTR_OUTLT_1M1
				                             , PN_DBToken.DBT_PARAM_NOTAVAILABLE, ParameterSource.PS_AppConfig);
			
			string strProductLine;
			string strSize;
			string strDMTR_DN2;
			bool bDBOrderParameterMissing = false;
			
			strProductLine = _IParameterHandler.GetParam("CMPNNT_PRDCT_LINE", "", ParameterSource.PS_AppConfig);
			strSize        = _IParameterHandler.GetParam("CMPNNT_SIZE", "", ParameterSource.PS_AppConfig);
			strDMTR_DN2    = _IParameterHandler.GetParam("DMTR_DN2", "", ParameterSource.PS_AppConfig);
			
			// Init must be called before the lookup; the lookup takes the product line, size and
			// DN2 diameter read above.
			DiameterOutlet1M1.Init();
			strValue = DiameterOutlet1M1.GetDMTR_OUTLT_1M1(strProductLine, strSize, strDMTR_DN2);  
			
			// The lookup result is written as returned, with no check for an empty value.
			_IParameterHandler2.SetParam(_IParameterHandlerClient
			                            , PN_DBToken.DBT_DMTR_OUTLT_1M1
			                            , strValue, ParameterSource.PS_AppConfig);
		}

		/// <summary>
		/// Always writes an efficiency tolerance of 80, whatever the flow values from the order
		/// are.
		/// </summary>
		private void doEFFTolerance()
		{
			double EFF_TOL = 80;
			string strDischrgeFlow = _IParameterHandler.GetParam("DSCHRG_FLOW", "", ParameterSource.PS_AppConfig);
			string strDischrgeFlowOpt = _IParameterHandler.GetParam("DSCHRG_FLOW_OPT", "", ParameterSource.PS_AppConfig);
			double dDischrgeFlow = FloatConverter.ToDouble(strDischrgeFlow);
			double dDischrgeFlowOpt = FloatConverter.ToDouble(strDischrgeFlowOpt);
			
			EFF_TOL = 80;
			
			_IParameterHandler2.SetParam(_IParameterHandlerClient
			                            , PN_DBToken.DBT_DRASATOR_EFF_TOLERANCE
			                            , EFF_TOL.ToString(), ParameterSource.PS_AppConfig);
		}
		
		private void doHeadDeltaZ()
		{
			// Delta-Z is PUMP_DMNSN_H2 if the shaft axis is horizontal, otherwise 0
			
			string axis = _IParameterHandler.GetParam("SHFT_AXIS_PSTN", "", ParameterSource.PS_AppConfig);
			// CompareTo is case-sensitive, so only exactly "HOR" selects PUMP_DMNSN_H2; any other
			// axis value, including an empty one, writes "0".
			if (axis.CompareTo("HOR") == 0) {
				// The H2 dimension is copied as text and is not converted to a number.
				string pumpDIM_H2 = _IParameterHandler.GetParam("PUMP_DMNSN_H2", "", ParameterSource.PS_AppConfig);
					
				_IParameterHandler2.SetParam(_IParameterHandlerClient,
				                            PN_DBToken.DBT_DRASATOR_DELTA_Z,
				                            pumpDIM_H2, ParameterSource.PS_AppConfig);
			} else {
				_IParameterHandler2.SetParam(_IParameterHandlerClient,
				                            PN_DBToken.DBT_DRASATOR_DELTA_Z,
				                            "0", ParameterSource.PS_AppConfig);
			}
		}

		/// <summary>
		/// converts the curves to the motor rotation speed
		/// if it differs from the pump rotation speed
		/// </summary>
		private void prepareKennLinienKorrektur(IParameterHandler2 iParameterHandler2)
		{

			// Kennlinien-Korrektur
			DRASATORHeadCurveCorrector drasatorHeadCurveCorrector = new DRASATORHeadCurveCorrector();
			
			// Frequency defaults to 50; any value other than exactly 50 selects the 60 Hz motor
			// keys.
			drasatorHeadCurveCorrector.fN = FloatConverter.ToDouble(_IParameterHandler.GetParam("RTD_FRQNC", "50", ParameterSource.PS_AppConfig));
			
			if (drasatorHeadCurveCorrector.fN == 50) {
				drasatorHeadCurveCorrector.nMotN = FloatConverter.ToDouble(_IParameterHandler.GetParam("MTR_EFFCTV_SPD_50", "", ParameterSource.PS_AppConfig));
				drasatorHeadCurveCorrector.pMotN = FloatConverter.ToDouble(_IParameterHandler.GetParam("RTD_PWR_50", "", ParameterSource.PS_AppConfig));
			}
			else {
				drasatorHeadCurveCorrector.nMotN = FloatConverter.ToDouble(_IParameterHandler.GetParam("MTR_EFFCTV_SPD_60", "", ParameterSource.PS_AppConfig));
				drasatorHeadCurveCorrector.pMotN = FloatConverter.ToDouble(_IParameterHandler.GetParam("RTD_PWR_60", "", ParameterSource.PS_AppConfig));
			}

			drasatorHeadCurveCorrector.npPN = FloatConverter.ToDouble(_IParameterHandler.GetParam("RTTNL_SPD_PUMP", "", ParameterSource.PS_AppConfig));	
			
			// The comparison is an exact equality of two doubles, so any difference at all
			// triggers the rescaling.
			if (drasatorHeadCurveCorrector.nMotN != drasatorHeadCurveCorrector.npPN) {
				// Anhang3 = BETRIEBSANLEITUNG PUMPDRIVE
				// Pre 5.0.2.3: umzurechnen auf die Nenndrehzahl des zugehörigen Motors.
				_ILogMonitor.AddLogEntry(LogFilter.ILMF_Info
				                        , "MTR_EFFCTV_SPD ({0}) != RTTNL_SPD_PUMP({1}) -- convert curves to rotation speed\r\n",
				                        new object[] { drasatorHeadCurveCorrector.nMotN, drasatorHeadCurveCorrector.npPN }, LogTarget.ILMT_Default);
				// Rescales the curve points from the pump speed to the motor speed, in the
				// handler, before the curve correction reads them.
				doRotationRecalculation(iParameterHandler2, drasatorHeadCurveCorrector.nMotN, drasatorHeadCurveCorrector.npPN);
				// Sets the pump speed to the motor speed afterwards, so later readers see the
				// rescaled curves and a matching speed.
				iParameterHandler2.SetParam(_IParameterHandlerClient
				                            , "RTTNL_SPD_PUMP"
				                            , drasatorHeadCurveCorrector.nMotN.ToString(), ParameterSource.PS_AppConfig);
			}  
		}
		
		/// <summary>
		/// Rewrites MaxCurvePoints points each of PUMP_PWR_i, FLOW_RATE_i and DSCHRG_HEAD_i, plus
		/// DSCHRG_HEAD_OPT and DSCHRG_FLOW_OPT. Each value is read, converted by
		/// DRASATORHeadCurveCorrector.ConvertPointValue using its curve type and the two speeds,
		/// and written back in place under the same name.
		/// </summary>
		private void doRotationRecalculation(IParameterHandler2 iParameterHandler2
		                                     , double RotMotor, double RotPump)
		{
			string ParamName = "";
			double dblValue = 0.0;

			// PUMP_PWR_i
			for (int i = 0; i < MaxCurvePoints; i++) {
				
				// Point values are written with 3 decimals through FloatConverter.DoubleToString.
				ParamName = string.Format("PUMP_PWR_{0}", i);
				dblValue = FloatConverter.ToDouble(_IParameterHandler.GetParam(ParamName, "", ParameterSource.PS_AppConfig));
				dblValue = DRASATORHeadCurveCorrector.ConvertPointValue(DRASATORHeadCurveCorrector.ConvertionType.Power
				                                                   , dblValue, RotMotor, RotPump);
				iParameterHandler2.SetParam(_IParameterHandlerClient
				                            , ParamName
				                            , FloatConverter.DoubleToString(dblValue, 3), ParameterSource.PS_AppConfig);
				
				// FLOW_RATE_i
				ParamName = string.Format("FLOW_RATE_{0}", i);
				dblValue = FloatConverter.ToDouble(_IParameterHandler.GetParam(ParamName
				                                                              , "", ParameterSource.PS_AppConfig));
				dblValue = DRASATORHeadCurveCorrector.ConvertPointValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate
				                                                   , dblValue, RotMotor, RotPump);
				iParameterHandler2.SetParam(_IParameterHandlerClient
				                            , ParamName
				                            , FloatConverter.DoubleToString(dblValue, 3), ParameterSource.PS_AppConfig);
				
				// DSCHRG_HEAD_i
				ParamName = string.Format("DSCHRG_HEAD_{0}", i);
				dblValue = FloatConverter.ToDouble(_IParameterHandler.GetParam(ParamName
				                                                              , "", ParameterSource.PS_AppConfig));
				dblValue = DRASATORHeadCurveCorrector.ConvertPointValue(DRASATORHeadCurveCorrector.ConvertionType.Head
				                                                   , dblValue, RotMotor, RotPump);
				iParameterHandler2.SetParam(_IParameterHandlerClient
				                            , ParamName, FloatConverter.DoubleToString(dblValue, 3), ParameterSource.PS_AppConfig);
			}

			// DSCHRG_HEAD_OPT
			ParamName = "DSCHRG_HEAD_OPT";
			// The two optimum values are written with the default double.ToString instead of the
			// 3-decimal formatter.
			dblValue = FloatConverter.ToDouble(_IParameterHandler.GetParam(ParamName
			                                                              , "", ParameterSource.PS_AppConfig));
			dblValue = DRASATORHeadCurveCorrector.ConvertPointValue(DRASATORHeadCurveCorrector.ConvertionType.Head
			                                                   , dblValue, RotMotor, RotPump);
			iParameterHandler2.SetParam(_IParameterHandlerClient
			                            , ParamName
			                            , dblValue.ToString(), ParameterSource.PS_AppConfig);

			// DSCHRG_FLOW_OPT
			ParamName = "DSCHRG_FLOW_OPT";
			dblValue = FloatConverter.ToDouble(_IParameterHandler.GetParam(ParamName
			                                                              , "", ParameterSource.PS_AppConfig));
			dblValue = DRASATORHeadCurveCorrector.ConvertPointValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate
			                                                   , dblValue, RotMotor, RotPump);
			iParameterHandler2.SetParam(_IParameterHandlerClient
			                            , ParamName
			                            , dblValue.ToString(), ParameterSource.PS_AppConfig);
		}
		
		/// <summary>
		/// Loads the power, flow and head curves (7 points each) into a DRASATORHeadCurveCorrector,
		/// runs the correction, and sets the flat-curve flag. If the corrector reports any error
		/// message, it throws. Otherwise it writes the corrected points to parameters prefixed
		/// DRASATOR_, and the original PUMP_PWR_i, FLOW_RATE_i and DSCHRG_HEAD_i values stay
		/// unchanged.
		/// </summary>
		private void doKennlinienkorrektur(IParameterHandler2 iParameterHandler2)
		{
			// Fixed at 7 and independent of the MaxCurvePoints field.
			int maxPointsInCurves = 7;
			int i = 0;
			
			DRASATORHeadCurveCorrector drasatorHeadCurveCorrector = new DRASATORHeadCurveCorrector();
			
			drasatorHeadCurveCorrector.fN = 50;
			
			// The 50 set just above is replaced by the configured frequency, which itself defaults
			// to "50".
			drasatorHeadCurveCorrector.fN = FloatConverter.ToDouble(_IParameterHandler.GetParam("RTD_FRQNC", "50", ParameterSource.PS_AppConfig));
			
			if (drasatorHeadCurveCorrector.fN == 50) {
				drasatorHeadCurveCorrector.nMotN = FloatConverter.ToDouble(_IParameterHandler.GetParam("MTR_EFFCTV_SPD_50", "", ParameterSource.PS_AppConfig));
				drasatorHeadCurveCorrector.pMotN = FloatConverter.ToDouble(_IParameterHandler.GetParam("RTD_PWR_50", "", ParameterSource.PS_AppConfig));
			}
			else {
				drasatorHeadCurveCorrector.nMotN = FloatConverter.ToDouble(_IParameterHandler.GetParam("MTR_EFFCTV_SPD_60", "", ParameterSource.PS_AppConfig));
				drasatorHeadCurveCorrector.pMotN = FloatConverter.ToDouble(_IParameterHandler.GetParam("RTD_PWR_60", "", ParameterSource.PS_AppConfig));
			}

			drasatorHeadCurveCorrector.npPN = FloatConverter.ToDouble(_IParameterHandler.GetParam("RTTNL_SPD_PUMP", "", ParameterSource.PS_AppConfig));
			
			// Init sizes the corrector for the point count and must run before setValue fills the
			// points.
			drasatorHeadCurveCorrector.Init(maxPointsInCurves);
			
			for (i = 0; i < maxPointsInCurves; i++) {
				string paramName = string.Format("PUMP_PWR_{0}",i);
				string strValue = _IParameterHandler.GetParam(paramName, "", ParameterSource.PS_AppConfig);
				drasatorHeadCurveCorrector.setValue(DRASATORHeadCurveCorrector.ConvertionType.Power, i, strValue);
				
				paramName = string.Format("FLOW_RATE_{0}", i);
				strValue = _IParameterHandler.GetParam(paramName, "", ParameterSource.PS_AppConfig);
				drasatorHeadCurveCorrector.setValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate, i, strValue);
				
				paramName = string.Format("DSCHRG_HEAD_{0}",i);
				strValue = _IParameterHandler.GetParam(paramName, "", ParameterSource.PS_AppConfig);
				drasatorHeadCurveCorrector.setValue(DRASATORHeadCurveCorrector.ConvertionType.Head, i, strValue);
			}
			
			// A return of 0 means success; only then is DRASATOR_FLAT_CURVE_FLAG set to FLATCURVE
			// or NORMALCURVE. On any other return the flag is left unchanged.
			int iError = drasatorHeadCurveCorrector.calculateCurves();
			if (iError == 0) {
				double dGain = drasatorHeadCurveCorrector.getErrGain();
				_ILogMonitor.AddLogEntry(LogFilter.ILMF_Info,
				                        "ErrGain = {0}, ErrGainMax={1}\r\n",
				                        new Object[] { dGain, drasatorHeadCurveCorrector.maxErrGain }, LogTarget.ILMT_Default);
				if (drasatorHeadCurveCorrector.bFlatCurve) {
					iParameterHandler2.SetParam(_IParameterHandlerClient
					                            , "DRASATOR_FLAT_CURVE_FLAG"
					                            , "FLATCURVE"
					                            , ParameterSource.PS_AppConfig);
				}
				else {
					iParameterHandler2.SetParam(_IParameterHandlerClient, "DRASATOR_FLAT_CURVE_FLAG", "NORMALCURVE", ParameterSource.PS_AppConfig);
				}
			}
			// A command-line switch with any value other than "false" (case-insensitive) adds a
			// message, which forces the error path below for testing.
			if (_IParameterHandler.GetParam("DebugProvokateErrorCharacteristicLine"
			                               , "false", ParameterSource.PS_CommandLine).ToLower() != "false") {
				// for tester an debugging
				drasatorHeadCurveCorrector.ErrorMessages.Add("Provozierter Fehler!!!\r\nNegative Fehlerverstärkung\r\nBitte mit Auftragsnummer an Entwicklung melden!\r\nAuslieferung erst nach Ruecksprache mit Entwicklung");
			}
			
			
			// Error messages take priority over the return code: any message at all stops the
			// method here, and the write-back below is skipped.
			if (drasatorHeadCurveCorrector.ErrorMessages.Count>0) {
				string Error ="";
				string[] Message = drasatorHeadCurveCorrector.ErrorMessages.ToArray();
				for(i = 0; i < Message.Length; i++) {
					_ILogMonitor.AddLogEntry(LogFilter.ILMF_Error
					                        , "drasatorDRASATORHeadCurveCorrector.ErrorMessage[{0}]=<{1}>",new object[] { i,Message[i] }
					                        , LogTarget.ILMT_Default);
					Error =Error+"- "+ Message[i]+"\r\n";
				}
				// Every message is logged on its own and then joined as "- message" lines into the
				// text of the thrown exception.
				throw new BaseException(Error, ErrorCode.SeriousError, true);
			}
			// write back the corrected values
			for (i = 0; i < maxPointsInCurves; i++) {
				
				// Each corrected point is logged next to its original value from hOrg, pOrg or
				// qOrg before it is written.
				string paramName = string.Format("DSCHRG_HEAD_{0}",i);
				_ILogMonitor.AddLogEntry(LogFilter.ILMF_Info,
				                        "h("+i.ToString()+")="+drasatorHeadCurveCorrector.getValue(DRASATORHeadCurveCorrector.ConvertionType.Head, i)+
				                            "/("+drasatorHeadCurveCorrector.hOrg[i].ToString()+"/"+paramName+")"+"\r\n",
				                        new Object[] { }, LogTarget.ILMT_Default);
				// Corrected heads go under DRASATOR_DSCHRG_HEAD_i, written with the default
				// double.ToString; power and flow follow the same pattern below.
				string paramDRASATOR = string.Format("DRASATOR_DSCHRG_HEAD_{0}",i);
				string strValue = drasatorHeadCurveCorrector.getValue(DRASATORHeadCurveCorrector.ConvertionType.Head, i).ToString();
				iParameterHandler2.SetParam(_IParameterHandlerClient, paramDRASATOR, strValue, ParameterSource.PS_AppConfig);
			}
			for (i = 0; i < maxPointsInCurves; i++) {
				
				string paramName = string.Format("PUMP_PWR_{0}",i);
				_ILogMonitor.AddLogEntry(LogFilter.ILMF_MustLog,
				                        "p("+i.ToString()+")="+drasatorHeadCurveCorrector.getValue(DRASATORHeadCurveCorrector.ConvertionType.Power, i)+
				                            "/("+drasatorHeadCurveCorrector.pOrg[i].ToString()+"/"+paramName+")"+"\r\n",
				                        new Object[] { }, LogTarget.ILMT_Default);
				
				string paramDRASATOR = string.Format("DRASATOR_PUMP_PWR_{0}",i);
				string strValue = drasatorHeadCurveCorrector.getValue(DRASATORHeadCurveCorrector.ConvertionType.Power, i).ToString();
				iParameterHandler2.SetParam(_IParameterHandlerClient, paramDRASATOR, strValue, ParameterSource.PS_AppConfig);

			}
			for (i = 0; i < maxPointsInCurves; i++) {
				
				string paramName = string.Format("FLOW_RATE_{0}",i);
				_ILogMonitor.AddLogEntry(LogFilter.ILMF_Info,
				                        "q("+i.ToString()+")="+drasatorHeadCurveCorrector.getValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate, i)+
				                            "/("+drasatorHeadCurveCorrector.qOrg[i].ToString()+"/"+paramName+")"+"\r\n",
				                        new Object[] { }, LogTarget.ILMT_Default);
				
				string paramDRASATOR = string.Format("DRASATOR_FLOW_RATE_{0}",i);
				string strValue = drasatorHeadCurveCorrector.getValue(DRASATORHeadCurveCorrector.ConvertionType.FlowRate, i).ToString();
				iParameterHandler2.SetParam(_IParameterHandlerClient, paramDRASATOR, strValue, ParameterSource.PS_AppConfig);
			}
		}
		
		/// <summary>
		/// Resets the event, makes sure the menu structure is parsed, and fills its parameter list
		/// through CollectDBData. It returns OK only when DBShowDBParameters is set to something
		/// other than "true"; since that key defaults to "true", an unset key makes the method
		/// return -1.
		/// </summary>
		public int ConvertSAPParameters(int iStepNumber)
		{
			int iResult = -1;
			int iAktStep = iStepNumber;
			
			hEvent.Reset();
			
			// check if SAPHandler exists
			if (mMenuStructureHandler == null) {
				
				// Creation and parsing happen once per instance; CollectDBData contains the same
				// lazy setup, so either method can be called first.
				mMenuStructureHandler = new MenuStructureHandler();
				mMenuStructureHandler.setIObjectFactory(_IObjectFactory);
				mMenuStructureHandler.Parse();				
			}
			
			// retrieve all PDDB Parameters and store them in DeviceDBParameterList
			
			CollectDBData();
			
			if (_IParameterHandler.GetParam(ParameterName_Database.DBShowDBParameters,
			                               "true",
			                               ParameterSource.Any).ToLower() == "true") {
				
			} else {
				iResult = (int)ErrorCode.OK;
			}
			
			return iResult;
		}
		
		/// <summary>
		/// Returns the number of entries in the menu structure's parameter list, after filling each
		/// entry's DBValue from the parameter handler on the first call only.
		/// </summary>
		public int CollectDBData()
		{
			int result = -1;
			
			// check if SAPHandler exists
			if (mMenuStructureHandler == null) {
				
				mMenuStructureHandler = new MenuStructureHandler();
				mMenuStructureHandler.setIObjectFactory(_IObjectFactory);
				mMenuStructureHandler.Parse();				
			}
			
			if (mMenuStructureHandler != null) {
				result = mMenuStructureHandler.DeviceDBParameterList.Count;
				
				// The fill happens once; later calls return the count without reading the handler
				// again.
				if (!bDBDataCollected) {
					
					foreach (DeviceDBParameter ddbp in mMenuStructureHandler.DeviceDBParameterList) {
					
						// A name containing '/' lists alternative parameter names that are tried
						// in order.
						if (ddbp.DBAttributeName.Contains("/")) {
							
							string[] parameter = ddbp.DBAttributeName.Split('/');
						
							ddbp.DBValue = "not available";
						
							// The first alternative whose value is not "not available" wins and
							// replaces the entry's attribute name. For example, with "A/B" where
							// only B is set, DBValue becomes B's value and DBAttributeName becomes
							// "B".
							for (int i = 0; i < parameter.Length; i++) {
							
								string tmp = _IParameterHandler.GetParam(parameter[i], "not available", 
								                                        ParameterSource.PS_AppConfig);
							
								// A parameter whose stored value is literally "not available"
								// counts as missing.
								if (tmp != "not available") {
									ddbp.DBValue = tmp;
									ddbp.DBAttributeName = parameter[i];
									break;
								}
							}
						
						} else {
							// A name without '/' is looked up directly; if it is not found,
							// DBValue is set to "not available".
							ddbp.DBValue = _IParameterHandler.GetParam(ddbp.DBAttributeName, "not available",
							                                         ParameterSource.PS_AppConfig);
						}
					}
					bDBDataCollected = true;
				}
			}
			
			return result;
		}
	}
}
