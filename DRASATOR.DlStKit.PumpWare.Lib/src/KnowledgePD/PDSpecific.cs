/*
 * Reads order and parameter data through services that it fetches by name from the object factory.
 * GetCurrentTypeCode collects the order's VKeys that carry a 13-character type code accepted by
 * PDTypeCode and returns the first one. CheckSupremeFMaxDBValue doubles FREQ_MAX when it lies in
 * (0, 70] and the effective motor speed equals 3000, and it writes the new value back only on
 * request. Both methods log and swallow exceptions, then log their outcome.
 */
using System;
using System.Collections.Generic;

using DRASATOR.IDBConnection;

using DRASATOR.DlStKit.IBaseLib.Parameter;
using DRASATOR.DlStKit.IBaseLib.Logging;
using DRASATOR.DlStKit.BaseLib.Converter;
using DRASATOR.DlStKit.Resources.Constants;

namespace DRASATOR.DlStKit.PumpWare.Lib.KnowledgePD
{
    public class PDSpecific
    {
        /// <summary>
        /// Returns the first accepted type code, or an empty string if there is none. strTypeCodes
        /// receives the accepted codes in VKey order, and it stays an empty array when nothing
        /// qualifies or an exception occurs before it is filled.
        /// </summary>
        public static string GetCurrentTypeCode(IBaseLib.IObjectFactory iObjectFactory,out string[] strTypeCodes)
        {
            IParameterHandler  iPHandler  = (IParameterHandler)iObjectFactory.getObject("IParameterHandler");
            ILogMonitor        iLogMonitor  = (ILogMonitor)       iObjectFactory.getObject("ILogMonitor");
            ILogMonitor2       iLogMonitor2 = (ILogMonitor2)      iObjectFactory.getObject("ILogMonitor2");

            string strPostion  = "";
            string strTypeCode = "";
            string strvMotReal = "VK_PMPDRV_";
            List<string> TypeCodes = new List<string>();
            strTypeCodes = new string[]{};

            try
            {
			    IKSBOrder oOrder = (IKSBOrder)iObjectFactory.getObject("DRASATOR.IDBConnection.IKSBOrder");
			    if(oOrder != null)
			    {
				    IKSBOrderVKeys oOrderVKeys = oOrder as IKSBOrderVKeys;
				    if(oOrderVKeys != null)
				    {
					    strPostion = iPHandler.GetParam(PN_DBOrder.DBO_PositionNumber,"000100",ParameterSource.PS_Default);
					    if(strPostion.Length == 6)
					    {
						    // A six-character position such as the default "000100" becomes its
						    // first four characters plus '*', here "0001*", before the VKey
						    // lookup.
						    strPostion = strPostion.Substring(0,4) + "*";
					    }

					    OrderVKey[] oOrderVKeyss;
					    if(oOrderVKeys.GetOrderVKeys(strPostion,out oOrderVKeyss) == DBError.OK)
					    {
						    for(int i=0 ; i < oOrderVKeyss.Length ; i++)
						    {
							    if(oOrderVKeyss[i].VKey.Contains(strvMotReal))
							    {
								    // Replace removes every occurrence of the prefix, so the
								    // candidate is the VKey with each "VK_PMPDRV_" taken out.
								    string strCandidate = oOrderVKeyss[i].VKey.Replace(strvMotReal,"");
								    // Filter on PD-TypeCode "On Board"
								    if(strCandidate.Length == 13 && strCandidate[4] == 'K')
								    {
									    PDTypeCode oTypeCode = new PDTypeCode(strCandidate);
									    if(oTypeCode.IsValid(strCandidate))
									    {
										    // Only the first accepted candidate becomes the return
										    // value; later ones are only added to the list.
										    if(strTypeCode == "")
										    {
											    strTypeCode = strCandidate;
                                            }
										    TypeCodes.Add(strCandidate);
									    }
								    }
							    }
						    }

						    // Fill out strTypeCodes
						    if(TypeCodes.Count > 0)
						    {
							    strTypeCodes = TypeCodes.ToArray();
						    }
					    }
				    }
			    }
            }
            catch(Exception ex)
            {
                iLogMonitor2.LogException("GetCurrentTypeCode ",ex);
            }
            iLogMonitor.AddLogEntry(LogFilter.ILMF_Info,"GetCurrentTypeCode for {0} returns <{1}> ({2} valid keys)\r\n",new object[] {strPostion,strTypeCode,strTypeCodes.Length},LogTarget.ILMT_File);

            return strTypeCode;
        }

        public static bool CheckSupremeFMaxDBValue(IBaseLib.IObjectFactory iObjectFactory,IParameterHandlerClient iPHClient,bool bUpdateDB,ref string NewValue)
        {
            bool bDoubled = false;
            IParameterHandler  iPHandler  = (IParameterHandler) iObjectFactory.getObject("IParameterHandler");
            IParameterHandler2 iPHandler2 = (IParameterHandler2)iObjectFactory.getObject("IParameterHandler2");
            ILogMonitor        iLogMonitor  = (ILogMonitor)       iObjectFactory.getObject("ILogMonitor");
            ILogMonitor2       iLogMonitor2 = (ILogMonitor2)      iObjectFactory.getObject("ILogMonitor2");
            try
            {
                // NewValue receives the current FREQ_MAX first, so the caller gets that value back
                // even when nothing is doubled or a later step throws.
                NewValue  = iPHandler.GetParam("FREQ_MAX","0",ParameterSource.PS_Default);
                double dFreqMax = FloatConverter.ToDouble(NewValue);
                double Speed50 = FloatConverter.ToDouble(iPHandler.GetParam("MTR_EFFCTV_SPD_50","0",ParameterSource.PS_Default));

			    // The 60 speed parameter is read only when the 50 value converts to zero.
			    if (Speed50 == 0)
			    {
				    Speed50 = FloatConverter.ToDouble(iPHandler.GetParam("MTR_EFFCTV_SPD_60","0",ParameterSource.PS_Default));
			    }

			    // Example: a FREQ_MAX of 50 with speed 3000 becomes 100. A FREQ_MAX of 0 or above
			    // 70, or any other speed, leaves the value unchanged and returns false.
			    if (dFreqMax > 0 && dFreqMax <=70 && Speed50 == 3000)
			    {
				    dFreqMax *= 2;           
                    iLogMonitor.AddLogEntryLine(LogFilter.ILMF_Info,"adapt FREQ_MAX to SuPremE with 3000rpm",null,LogTarget.ILMT_File);
                    NewValue = FloatConverter.DoubleToString(dFreqMax,0);
				    // NOT stored yet
				    if (bUpdateDB)
				    {
					    // With bUpdateDB false the doubled value is still returned through
					    // NewValue, but it is not written.
					    iPHandler2.SetParam(iPHClient,"FREQ_MAX",NewValue,ParameterSource.PS_Default);
				    }
				    bDoubled = true;
			    }
            }
            catch(Exception ex)
            {
                iLogMonitor2.LogException("CheckSupremeFMaxDBValue ",ex);
            }
            // Placeholder {0} is bDoubled and {1} is NewValue, which follows the order of the
            // argument array.
            iLogMonitor.AddLogEntry(LogFilter.ILMF_Info,"CheckSupremeFMaxDBValue for FREQ_MAX {1} value doubled? == <{0}>\r\n",new object[] {bDoubled,NewValue},LogTarget.ILMT_File);

            return bDoubled;
        }
    }
}
