/*
 * Computes two frequency/power "power polygons" for a pump: a linear one built from fixed
 * fractions of the rated motor power, and a cubic one derived from the pump's Q/H/P curve.
 * Calculate drives the process. It first takes the rated speed and power (or keeps the stored
 * ones), then uses PDKnowledge to turn the speed into a nominal frequency and the switch-on/off
 * frequencies. Next it builds the linear polygon, then the cubic one, and falls back to the linear
 * shape if the cubic step reports an error. The cubic path shares state through public fields:
 * SetCurveVectors stores Q, H and P; eta and the optimum values are derived from them; and the
 * H/Q² vectors for the base pump count and one more pump are intersected. Hysteresis is then
 * applied around the optimum flow, and power is interpolated at the resulting flows.
 */
using System;

using DRASATOR.DlStKit.BaseLib;
using DRASATOR.DlStKit.IBaseLib.Logging;
using DRASATOR.DlStKit.Resources.Constants;
using DRASATOR.DlStKit.PumpWare.Interfaces.PowerPolygon;
using DRASATOR.DlStKit.PumpWare.Lib.KnowledgePD;

namespace DRASATOR.DlStKit.PumpWare.Lib.PowerPolygon
{
	/// <summary>
	/// Berechnet das Leistungspolygon (linear und kubisch) einer Pumpe.
	/// </summary>
	public class PowerPolygonCalculator : IPowerPolygonCalculatorEx
	{
		/// <summary>
		/// Selects which polygon shape is recommended; Calculate sets RecommendePPType to Cubic
		/// when the cubic calculation returns OK.
		/// </summary>
		public enum PPType
		{
			Linear,
			Cubic
		}

		#region member
		/// <summary>
		/// Backing field for LogMonitor; CalculateH_Q2 uses this field directly, so it is only
		/// non-null there once LogMonitor has been read or set.
		/// </summary>
		private DRASATOR.DlStKit.IBaseLib.Logging.ILogMonitor iLogMonitor = null;

		/// <summary>
		/// Switch off frequency in standard conditions
		/// </summary>
		private double mFSwitchOff = 30.0;
		/// <summary>
		/// Switch on frequency in standard conditions
		/// </summary>
		private double mFSwitchOn = (49.0)-(0.5);
		/// <summary>
		/// Nominal frequency
		/// </summary>
		private double mFNominal = 50.0;
		/// <summary>
		/// Gravitation constant
		/// </summary>
		private double mG = 9.81;
		/// <summary>
		/// Percentage of QOpt added to the switch-on flow and subtracted from the switch-off flow
		/// in CalculateCubicPolygon; 7 with QOpt 50 shifts each flow by 3.5.
		/// </summary>
		private double mHysteresis = 7.0;
		/// <summary>
		/// Maximum number of pumps
		/// </summary>
		private int mNMaxPump = 0;
		/// <summary>
		/// Minimum number of pumps
		/// </summary>
		private int mNMinPump = 0;
		/// <summary>
		/// Frequency of pump in standard conditions
		/// </summary>
		private double mRatedFrequencyPump = 0.0;
		/// <summary>
		/// Rotation speed of pump.
		/// </summary>
		private double mRatedSpeedPump = 0.0;
		/// <summary>
		/// Number of motor poles in standard conditions
		/// </summary>
		private int mNumberOfMotorPoles = 0;
		/// <summary>
		/// Number of pumps simultaneously running in pump unit consisting of several pumps
		/// </summary>
		private int mNumberOfPumpsBase = 1;
		/// <summary>
		/// Motor power
		/// </summary>
		private double mRatedPowerMotor = 0;
		/// <summary>
		/// Frequency of motor in standard conditions.
		/// </summary>
		private double mRatedFrequencyMotor = 0.0;
		/// <summary>
		/// Rotation speed of motor in standard conditions in 1/min
		/// </summary>
		private double mRatedSpeedMotor = 0.0;
		/// <summary>
		/// Fluid density used with G in CalculateETA; 1000 with G 9.81 gives hydraulic power in W
		/// when Q is per hour and H in metres.
		/// </summary>
		private double mRho = 1000.0;
		/// <summary>
		/// Last four-point result of CalculateLinearPolygon, replaced on each call.
		/// </summary>
		public PPPoint[] PPLinear = new PPPoint[0];
		public int NumberOfPoints = 50;
		public PPPoint[] PPCubic = new PPPoint[0];
		private bool mSupremeMotor = false;
		public PPType RecommendePPType = PPType.Cubic;
		#endregion

		#region IPowerPolygonCalculatorEx Members
		/// <summary>
		/// Curve vectors and derived data of the most recent cubic calculation; Q, H and P are the
		/// caller's arrays as passed to SetCurveVectors, not copies.
		/// </summary>
		public Double[] Q;
		public Double[] H;
		public Double[] P;
		public Double[] eta;
		public Double[] NVector;
		/// <summary>
		/// H/Q² per curve point with flow scaled by NumberOfPumpsBase; index 0 is double.MaxValue.
		/// </summary>
		public Double[] H_Q2NumberOfPumpsBase;
		public Double[] H_Q2NumberOfPumpsBaseOneMore;
		/// <summary>
		/// Empty, or [H/Q² value, eta] of the first crossing found between the two H/Q² curves.
		/// </summary>
		public Double[] H_Q2IntersectionPoint;

		public DRASATOR.DlStKit.IBaseLib.Logging.ILogMonitor LogMonitor 
		{
			get
			{
				// Creates a ConsoleLogMonitor on first read when none was assigned, so logging
				// through this property never sees null.
				if(iLogMonitor == null)
				{
					iLogMonitor = new ConsoleLogMonitor();
				}
				return iLogMonitor;
			}
			set
			{
				iLogMonitor = value;
			}
		}

		public double FSwitchOff
		{
			get
			{
				return mFSwitchOff;
			}
			set
			{
				mFSwitchOff = value;
			}
		}

		public double FSwitchOn
		{
			get
			{
				return mFSwitchOn;
			}
			set
			{
				mFSwitchOn = value;
				// Setting the switch-on frequency also resets switch-off to three fifths of it,
				// e.g. 48.5 gives 29.1; any explicit FSwitchOff must therefore be assigned after
				// this.
				mFSwitchOff = value*3/5;
			}
		}

		public double FNominal
		{
			get
			{
				return mFNominal;
			}
			set
			{
				mFNominal = value;
				// Assigning a nominal frequency immediately recomputes both switch frequencies.
				SetFSwitchOnOffFromFNom(mFNominal);
			}
		}
		public double G
		{
			get
			{
				return mG;
			}
			set
			{
				mG = value;
			}
		}
		public double Hysteresis
		{
			get
			{
				return mHysteresis;
			}
			set
			{
				mHysteresis = value;
			}
		}	
	
		public int NMaxPump 
		{
			get
			{
				return mNMaxPump;
			}
			set
			{
				mNMaxPump = value;
			}
		}
		public int NMinPump 
		{
			get
			{
				return mNMinPump;
			}
			set
			{
				mNMinPump = value;
			}
		}
		public double RatedFrequencyPump 
		{
			get
			{
				return mRatedFrequencyPump;
			}
			set
			{
				mRatedFrequencyPump = value;
			}
		}
		public double RatedSpeedPump
		{
			get
			{
				return mRatedSpeedPump;
			}
			set
			{
				mRatedSpeedPump = value;
			}
		}
		public int NumberOfMotorPoles
		{	
			get
			{
				return mNumberOfMotorPoles;
			}
			set
			{
				mNumberOfMotorPoles = value;
			}
		}
		public int NumberOfPumpsBase
		{
			get
			{
				return mNumberOfPumpsBase;
			}
			set
			{
				mNumberOfPumpsBase = value;
			}
		}
		public double RatedPowerMotor
		{
			get
			{
				return mRatedPowerMotor;
			}
			set
			{
				mRatedPowerMotor = value;
			}
		}
		public double RatedFrequencyMotor
		{
			get
			{
				return mRatedFrequencyMotor;
			}
			set
			{
				mRatedFrequencyMotor = value;
			}
		}
		public double RatedSpeedMotor 
		{
			get
			{
				return mRatedSpeedMotor;
			}
			set
			{
				mRatedSpeedMotor = value;
			}
		}
		
		public double Rho
		{
			get
			{
				return mRho;
			}
			set
			{
				mRho = value;
			}
		}
		public bool SupremeMotor
		{
			get
			{
				return mSupremeMotor;
			}
			set
			{
				mSupremeMotor = value;
			}
		}
		/// <summary>
		/// Result is OK only when both polygons return OK; any exception is swallowed and leaves
		/// ErrorUnspecified, with the out arrays holding whatever was assigned before the throw.
		/// </summary>
		public ReturnValue Calculate(double RatedPowerMotor, double RatedSpeedPump, double[] QIn, double[] HIn, double[] PIn, out PPPoint[] PPCubicOut, out PPPoint[] PPLinearOut)
		{
			ReturnValue Result;

			Result = ReturnValue.ErrorUnspecified;
			PPLinearOut = new PPPoint[0];
			PPCubicOut = new PPPoint[0];

			try
			{
				// A zero speed means "use the stored RatedSpeedPump"; any other value, negative
				// included, replaces the stored one.
				CheckRatedSpeedPump(ref RatedSpeedPump);

				// A power of zero or below falls back to the stored RatedPowerMotor, so later
				// steps always see the stored value.
				CheckRatedPowerMotor(ref RatedPowerMotor);

				
				// 1. Creation of linear power polygon
				SetFNominal(RatedSpeedPump);
				// SetFNominal must run before this, because the linear points take their
				// frequencies from FSwitchOn and FSwitchOff.
				int LinearError = CalculateLinearPolygon(RatedPowerMotor, ref PPLinearOut);


                // 2. Creation of cubic power polygon
				int CubicError = CalculateCubicPolygon(RatedPowerMotor, RatedSpeedPump, QIn, HIn, PIn, ref PPCubicOut);
				// CalculateCubicPolygon reports OK from both of its branches, so this fallback
				// only rebuilds PPCubicOut as the four linear points if it returns a different
				// code.
				if(CubicError != CommonErrorCodes.OK)
				{
					//Fehler beim Berechnen, also zumindest linear berechnen
					CubicError = CalculateLinearPolygon(RatedPowerMotor, ref PPCubicOut);
				}
				else
				{
					//only if cubic has been calculated successfully, we recommend this PPType
					RecommendePPType = PPType.Cubic;
				}

                // 3. Parousia
				if(CubicError == CommonErrorCodes.OK && LinearError == CommonErrorCodes.OK)
				{
					// Result stays ErrorUnspecified unless both polygons succeed or an exception occurs.
					Result = ReturnValue.OK;
				}
			}
			catch(Exception e)
			{
					
			}

			return Result;
		}

		/// <summary>
		/// Keeps the ref argument and the RatedPowerMotor property in agreement either way.
		/// </summary>
		private void CheckRatedPowerMotor(ref double RatedPowerMotor)
		{
			if(RatedPowerMotor > 0)
			{
				this.RatedPowerMotor = RatedPowerMotor;
			}
			else
			{
				RatedPowerMotor = this.RatedPowerMotor;
			}
		}

		private void CheckRatedSpeedPump(ref double RatedSpeedPump)
		{
			if(RatedSpeedPump != 0.0)
			{
				this.RatedSpeedPump = RatedSpeedPump;
			}
			else
			{
				RatedSpeedPump = this.RatedSpeedPump;
			}
		}

		/// <summary>
		/// The frequency is truncated before matching, so 50.7 selects the 50 case.
		/// </summary>
		private void SetFSwitchOnOffFromFNom(double FNom)
		{
			switch ((int)FNom)
			{
				case 50:
					// FSwitchOn's setter overwrites FSwitchOff, so the following assignment has to
					// come second to keep 30.0 instead of 29.1.
					FSwitchOn = 48.5;
					FSwitchOff = 30.0;
					break;
				case 60:
					FSwitchOn = 58.0;
					FSwitchOff = 36.0;
					break;
				default:
					// Other frequencies get on = FNom - 1 and, through the setter, off = 0.6 ×
					// that; 55 gives 54 and 32.4.
					FSwitchOn = FNom-1.0;
					break;
			}
		}

		/// <summary>
		/// Builds a fixed four-point polygon: two points at FSwitchOn and two at FSwitchOff.
		/// RatedPowerMotor 10 gives powers 9, 5, 1.5 and 0.5.
		/// </summary>
		public int CalculateLinearPolygon(double RatedPowerMotor, ref PPPoint[] PPLinearOut)
		{
			int CommonErrorCode = CommonErrorCodes.OK;
			
			PPLinearOut = new PPPoint[4];
			PPLinearOut[0]= new PPPoint();
			PPLinearOut[0].f = FSwitchOn;
			PPLinearOut[0].P = 0.9*RatedPowerMotor;   // Kilowatt
			PPLinearOut[1]= new PPPoint();
			PPLinearOut[1].f = FSwitchOn;
			PPLinearOut[1].P = 0.5*RatedPowerMotor;
			PPLinearOut[2]= new PPPoint();
			PPLinearOut[2].f = FSwitchOff;
			PPLinearOut[2].P = 0.15*RatedPowerMotor;
			PPLinearOut[3]= new PPPoint();
			PPLinearOut[3].f = FSwitchOff;
			PPLinearOut[3].P = 0.05*RatedPowerMotor;
				
			PPLinear = PPLinearOut;
			// Parousia
			return CommonErrorCode;
		}

		/// <summary>
		/// Returns OK from both branches; exceptions from the helpers are not caught here and reach
		/// the caller.
		/// </summary>
		public int CalculateCubicPolygon(double RatedPowerMotor, double RatedSpeedPump, double[] QIn, double[] HIn,	double[] PIn, ref PPPoint[] PPCubicOut)
		{
			int CommonErrorCode = CommonErrorCodes.E_Common;

			SetFNominal(RatedSpeedPump);

			this.RatedPowerMotor = RatedPowerMotor;


			PPCubicOut = new PPPoint[2];

			// Order matters: the curves must be stored before eta is computed, and eta must exist
			// before CalculateOptValues sets QOpt, which the hysteresis step uses.
			SetCurveVectors(QIn, HIn, PIn);

			// 1. Berechnung des Pumpenwirkungsgrades
			eta = CalculateETA(Q, H, P);

            // 1.1
            CalculateOptValues();

			// 4. Berechnung der Hilfswerte
			H_Q2NumberOfPumpsBase = CalculateH_Q2(HIn, QIn, NumberOfPumpsBase);

			// One more running pump is modelled by multiplying each flow by NumberOfPumpsBase + 1;
			// for H 20 and Q 10 this gives 20/100 = 0.2 for one pump and 20/400 = 0.05 for two.
			H_Q2NumberOfPumpsBaseOneMore = CalculateH_Q2(HIn, QIn, NumberOfPumpsBase + 1);

			H_Q2IntersectionPoint = GetH_Q2IntersectionPoint(eta, H_Q2NumberOfPumpsBase, H_Q2NumberOfPumpsBaseOneMore);
			// A missing crossing, or one at an H/Q² of zero, sends the calculation to the fallback
			// branch.
			if(H_Q2IntersectionPoint.Length > 0  &&  H_Q2IntersectionPoint[0] != 0)
			{
				double PHist = 0.0;
				double PHistNext = 0.0;
				int ret = 0;
				
				//a)  H/Q2 Punkt in x-Koordinate
				double [] QSIxKoordinate = MultiplyVectorElements(QIn, NumberOfPumpsBase);
				double [] QSIxKoordinateNext = MultiplyVectorElements(QIn, NumberOfPumpsBase+1);

				// Finds the total flow Q·n at which the base curve reaches the crossing's H/Q²
				// value; PHist stays 0.0 if the value lies outside the curve.
				LinearInterpolation(H_Q2NumberOfPumpsBase, QSIxKoordinate, QSIxKoordinate.Length, H_Q2IntersectionPoint[0], ref PHist);

				// The flow for one more pump is halved only when its interpolation succeeds.
				if((ret = LinearInterpolation(H_Q2NumberOfPumpsBaseOneMore, QSIxKoordinateNext, 

											  QSIxKoordinateNext.Length, H_Q2IntersectionPoint[0], ref PHistNext)) > -1)
				{
					// 	Mittelwert der beiden Punkte berechnen!
					PHistNext = PHistNext / 2.0;
				}

				// 5. P bzw. Q fuer Hysterese berechnen:
				double QHist = HysteresisCalculation(PHist, Hysteresis, QOpt, RatedSpeedPump);
				// The switch-off flow is shifted downward by the same percentage of QOpt;
				// PHistNext 40, Hysteresis 7 and QOpt 50 give 36.5.
				double QHistNext = HysteresisCalculation(PHistNext, Hysteresis * (-1.0), QOpt, RatedSpeedPump);

				LogMonitor.AddLogEntryLine(LogFilter.ILMF_MustLog, "QZuHist=" + QHist + ", QAbHist=" + QHistNext);

				// x-Wert fuer y-Wert Interpolieren

				double	PZuHist = 0.0;
				double PAbHist = 0.0;

				// Reads the pump power at each shifted flow from the original Q/P curve; a flow
				// outside the curve leaves the power at 0.0.
				LinearInterpolation(QIn, PIn, PIn.Length, QHist, ref PZuHist);
				LinearInterpolation(QIn, PIn, PIn.Length, QHistNext, ref PAbHist);
		

				LogMonitor.AddLogEntryLine(LogFilter.ILMF_MustLog, "PZuHist=" + PZuHist + ", PAbHist=" + PAbHist);


				//6.  Berechnung der Koordinatenpunkte
				//P1 Punkt:
				PPCubicOut = new PPPoint[2];

				PPCubicOut[0] = new PPPoint();
				PPCubicOut[0].P = PZuHist;
				PPCubicOut[0].f = FSwitchOn;

				//P2 Punkt:
				PPCubicOut[1] = new PPPoint();
				PPCubicOut[1].P = PAbHist;
				PPCubicOut[1].f = FSwitchOff;

				
				// Parousia
				CommonErrorCode = CommonErrorCodes.OK;

				PPCubic = PPCubicOut;
			}
			else
			{
				//Schnittpunkt nicht gefunden
				//--> das Maximum der P ist der P1 Punkt, P2 Punkt ist der Nenn-P
                
				LogMonitor.AddLogEntryLine(LogFilter.ILMF_MustLog, "no intersection point found. P1 limit is chosen so large that it can not be exceeded.");

				// GetMaxValue starts from -1, so an empty P leaves MaxValue at -1 before doubling.
				double MaxValue = 0.0;
				GetMaxValue(P, ref MaxValue);

				// Doubling the largest curve power puts the switch-on limit above any point of the
				// curve.
				MaxValue = MaxValue * 2.0;

				PPCubicOut = new PPPoint[2];

				//P1 Punkt:
				PPCubicOut[0] = new PPPoint();
				PPCubicOut[0].P = MaxValue;
				PPCubicOut[0].f = FSwitchOn;

				//P2 Punkt:
				PPCubicOut[1] = new PPPoint();
				// The switch-off point takes half the rated motor power here instead of an
				// interpolated value.
				PPCubicOut[1].P = 0.5 * RatedPowerMotor;
				PPCubicOut[1].f = FSwitchOff;

				
				// Parousia
				CommonErrorCode = CommonErrorCodes.OK;
			}
			return CommonErrorCode;
		}

		/// <summary>
		/// Sets FNominal corresponding to RatedSpeedPump
		/// </summary>
		public void SetFNominal(double RatedSpeedPump)
		{
			int Poles=0;
			int FreqNom=0;

			// The pole count and nominal frequency come from PDKnowledge; FNominal's setter
			// already derives the switch frequencies, and the explicit call repeats that from the
			// same value.
			PDKnowledge.CalculatePolesAndFrequencyFromRotation(RatedSpeedPump, ref Poles, ref FreqNom);

			this.RatedSpeedPump = RatedSpeedPump;
			FNominal = FreqNom;
			SetFSwitchOnOffFromFNom(FNominal);
			NumberOfMotorPoles = Poles;
		}
		
		/// <summary>
		/// Scales each flow by the pump count, giving the combined flow of that many pumps.
		/// </summary>
		private double [] MultiplyVectorElements(double [] QIn, int Multiplier)
		{
			double [] QxKoordinate = new double[QIn.Length];

			for(int k = 0; k <= QIn.Length - 1; k ++)
			{
				QxKoordinate[k] = QIn[k] * Multiplier;
			}

			return QxKoordinate;
		}

		public void SetCurveVectors(double[] QIn, double[] HIn, double[] PIn)
		{
			Q = QIn;
			H = HIn;
			P = PIn;
		}

		/// <summary>
		/// Treats each curve as points (H/Q², eta) and tests every segment of the base curve
		/// against every segment of the one-more curve, from the highest index down.
		/// </summary>
		private double [] GetH_Q2IntersectionPoint(double[] eta, double[] H_Q2NumberOfPumpsBase, double[] H_Q2NumberOfPumpsBaseOneMore)
		{
			double [] Result = new double[]{};

			try
			{
				//work on copies of the arrays so that we won't modify them
				H_Q2NumberOfPumpsBase = (double []) H_Q2NumberOfPumpsBase.Clone();
				H_Q2NumberOfPumpsBaseOneMore = (double [])H_Q2NumberOfPumpsBaseOneMore.Clone();

                //try all combinations of two lines and check where each two lines intersect
				double[] XY;
				// The bounds i > 1 and j > 1 leave out the segment touching index 0, whose H/Q² is
				// double.MaxValue.
				for(int i = eta.Length-1; i > 1; i--)
				{
					for (int j = eta.Length-1; j > 1; j--)
					{
						XY = Schnittpunkt(
							H_Q2NumberOfPumpsBase[i],		eta[i],
							H_Q2NumberOfPumpsBase[i-1],		eta[i-1],
							H_Q2NumberOfPumpsBaseOneMore[j], eta[j],
							H_Q2NumberOfPumpsBaseOneMore[j-1], eta[j-1]
							);

						if(XY.Length > 0)
						{
							Result = XY;
							// Throwing is how the nested loops are left on the first crossing; the
							// catch below only logs the message, and Result keeps the point.
							throw new Exception("schnittpunkt "+i+"-"+j+" -- "+XY[0]+"/"+XY[1]);
							
						}
					}
				}
			} 
			catch(Exception ex)
			{
				LogMonitor.AddLogEntryLine(LogFilter.ILMF_MustLog, ex.Message);
			}

			return Result;
		}

		/// <summary>
		/// Divides each head by the square of the scaled flow; index 0 is set to double.MaxValue up
		/// front, and entries that throw are also set to it.
		/// </summary>
		private double [] CalculateH_Q2(double[] HSI, double[] QSI, int NumberOfPumpsBase)
		{
			double[] H_Q2 = new double[HSI.Length];

			H_Q2[0] = double.MaxValue;

			for(int i=1;(i<HSI.Length);i++)
			{
				try
				{
					H_Q2[i] = HSI[i] / System.Math.Pow(QSI[i] * NumberOfPumpsBase, 2);
				}
				catch(Exception e)
				{
					this.iLogMonitor.AddLogEntryLine(LogFilter.ILMF_Critical, "CalculateH_Q2 oops: HSI[{0}]={1}, QSI[{0}]={2}", new object[] { i, HSI[i], QSI[i] });
					H_Q2[i] = double.MaxValue;
				}
			}

			return H_Q2;
		}

		private double[] CalculateNVector(int p)
		{
			double[] NVectorOut = new double[p];

			NVectorOut[0] = this.NMaxPump;
			NVectorOut[NVectorOut.Length-1] = this.NMinPump;

			int k;
			for(k = 0; k <= NVectorOut.Length - 1; k ++)
			{
				// Steps linearly from NMaxPump to NMinPump, overwriting both ends set above. The
				// step uses integer division: 3000 to 1000 with p 5 gives 500, but with p 4 gives
				// 333 and ends at 2001. A p of 1 divides by zero.
				NVectorOut[k] = NMaxPump - k * ((NMaxPump - NMinPump) / (p - 1));
			}

			return NVectorOut;
		}

		private double[] CalculateETA(double[] QSIin, double[] HSIin, double[] PSIin)
		{
			double[] ETA = new double[QSIin.Length];

			for(int i = 0; i < ETA.Length; i ++)
			{
				// Hydraulic power rho·g·(Q/3600)·H in W, divided by P·1000; Q 36, H 10 and P 1
				// give 0.981.
				ETA[i] = Rho * G * QSIin[i] / 3600 * HSIin[i] / PSIin[i] / 1000;
			}
			return ETA;
		}

		private double[] ConvertPSI(double[] PIn)
		{
			double[] PSIOut = new double[PIn.Length];

			for(int i = 0;  i < PIn.Length; i ++)
			{
				PSIOut[i] = PIn[i] * 1000;
			}
			return PSIOut;
		}

		private double[] ConvertHSI(double[] HIn)
		{
			double[] HSIOut = new double[HIn.Length];

			for(int i = 0;  i < HIn.Length; i ++)
			{
				HSIOut[i] = HIn[i];
			}
			return HSIOut;
		}

		/// <summary>
		/// Divides by 3600, turning per-hour flow into per-second flow.
		/// </summary>
		private double[] ConvertQSI(double[] QIn)
		{
			double[] QSIOut = new double[QIn.Length];

			for(int i = 0; i < QIn.Length; i ++)
			{
				QSIOut[i] = QIn[i] / 3600;
			}
			return QSIOut;
		}

		/// <summary>
		/// Returns [x, y] where the lines through the two segments cross, or an empty array. Only
		/// the bounding boxes are compared first, so the point is that of the extended lines.
		/// Segments (0,0)-(2,2) and (0,2)-(2,0) give slopes 1 and -1 and the point (1, 1).
		/// </summary>
		public double[] Schnittpunkt(double p1X, double p1Y, double p2X,  double p2Y, double p1XB, double p1YB, double p2XB, double p2YB)
		{
			double[] Result = new double[]{};
				
			try
			{
				LogMonitor.AddLogEntryLine(LogFilter.ILMF_Info, "Schnittpunkt: P1({0}, {1})/P1B({2}, {3})/P2({4}, {5})/P2B({6}, {7})", new object[] { p1X, p1Y, p1XB, p1YB, p2X, p2Y, p2XB, p2YB });
					
				if(Math.Max(p1X, p2X) >= Math.Min(p1XB, p2XB) &&
					Math.Min(p1X, p2X) <= Math.Max(p1XB, p2XB) &&
					Math.Max(p1Y, p2Y) >= Math.Min(p1YB, p2YB) &&
					Math.Min(p1Y, p2Y) <= Math.Max(p1YB, p2YB))
				{
					try
					{
						double m1 = (p2Y - p1Y)     / (p2X - p1X);
						double m2 = (p2YB - p1YB) / (p2XB - p1XB);

						// Solves m1(x - p1X) + p1Y = m2(x - p1XB) + p1YB for x.
						double x = ((m1 * p1X - m2 * p1XB - p1Y + p1YB) / (m1 - m2));
						double y = m1 * (x - p1X) + p1Y;


						Result = new double[2];
						Result[0] = x;
						Result[1] = y;
						
					}
					catch(Exception e)
					{
						LogMonitor.AddLogEntryLine(LogFilter.ILMF_MustLog, "Schnittpunkt (Exception): " + e.Message);
					}
				}
			} 
			catch(Exception e)
			{
				LogMonitor.AddLogEntryLine(LogFilter.ILMF_MustLog, "Schnittpunkt (Exception): " + e.Message);
			}
				
			return Result;
		}

		/// <summary>
		/// Neville-style tableau: c and d hold the upward and downward corrections. y starts at the
		/// entry nearest x, and each column m adds one correction; the last one added is returned
		/// as dy. Every inner step is logged at MustLog.
		/// </summary>
		public void PolynomialInterpolation(double[] xa, double[] ya, int n, double x, ref double y, ref double dy)
			/* Given arrays xa[1..n] and ya[1..n], and given a value x, this routine returns a
			   value y, and an error estimate dy. If P(x) is the polynomial of degree N - 1 such
			   that P(xai) = yai , i = 1, . . . , n, then the returned value y = P(x). */
		{
			  int i,m,ns=1;
			  double den,dif,dift,ho,hp,w;
			//	Routine vorbereitungen
			  dift=System.Math.Abs(x-xa[1]);
			  double[] c = new double[n+2];
			  double[] d = new double[n+2];

			  m=0;
			  while (m<n)
			  {
				dif=System.Math.Abs(x-xa[m]);
				if (dif < dift)
				{
					ns=m;
					dift=dif;
				}
				c[m]=ya[m];
				d[m]=ya[m];
				m++;
			  }

				y=ya[ns--];

				m=1;
				while(m<n)
				{
					i=0;
					while(i<n-m)
					{
						ho=xa[i]-x;
						LogMonitor.AddLogEntryLine(LogFilter.ILMF_MustLog, "i={0}, m={1}, n={2}", new object[] { i, m, n });
						hp=xa[i+m]-x;

						w=c[i+1]-d[i];
						// Two equal abscissas make the tableau denominator zero, and the routine
						// throws.
						if ((den=ho-hp) == 0.0) throw(new Exception("Error in routine polint"));
						den = w/den;
						d[i]=hp*den;
						c[i]=ho*den;
						 i++;
					}
					// The correction taken from c or d depends on whether the current path lies in
					// the upper or lower half of the remaining tableau.
					y += (dy=(2*ns < (n-m) ? c[ns+1] : d[ns--]));
					m++;
				}
		}

		/// <summary>
		/// Returns ya[i] exactly with dy 0 when x equals a node; otherwise it builds the rational
		/// tableau in ww and d in the same way as PolynomialInterpolation.
		/// </summary>
		public void RationalInterpolation(double[] xa, double[] ya, int n, double x, ref double y, ref double dy)
			/* Given arrays xa[1..n] and ya[1..n], and given a value of x, this routine returns
			   a value of y and an accuracy estimate dy. The value returned is that of the diagonal
			   rational function, evaluated at x, which passes through the n points (xai , yai ), i =
			   1 . . . n. */
		{
			int m,i,ns=1; 
			double w,t,dd,hh,h; 

			double [] ww = new double[n+2];
			double [] d = new double[n+2];

			hh = System.Math.Abs(x-xa[1]);
			
			for (i=0; i<n; i++) 
			{
				h=System.Math.Abs(x-xa[i]);
				if (h == 0.0) 
				{
					y=ya[i];
					dy=0.0;
					return;
				} 
				else if (h < hh) 
				{
					ns=i; 
					hh=h;
				}
				d[i]=ya[i]; 
				ww[i]=ya[i];
			}
			y=ya[ns--];
			for (m=1; m<n; m++) 
			{
				for (i=0; i<n-m; i++) 
				{
					w=ww[i+1]-d[i]; 
					h=xa[i+m]-x;
					t=(xa[i]-x)*d[i]/h; 
					dd=t-ww[i+1];
					// A zero dd means the rational function has a pole at x, and the routine
					// throws.
					if(dd==0.0) throw(new Exception("Error in routine ratint"));
					dd=w/dd; 
					d[i]=ww[i+1]*dd; 
					ww[i]=t*dd;
				}
				y += (dy=(2*ns < (n-m) ? ww[ns+1] : d[ns--])); 
			}
		}

		public double[] CreateVector(long nl, long nh)
			/* allocate a double vector with subscript range v[nl..nh] */
		{
			double[] v;
			// Allocates one extra slot beyond the range length; nl 1 and nh 5 give 6 elements, so
			// index nh is usable.
			v=new double[nh-nl+1+1];
			return v;
		}

		/// <summary>
		/// Uses the first segment of xa that brackets x, ascending or descending, and returns 0. It
		/// returns -1, leaving y unchanged, when x is outside every segment or ya is shorter than
		/// xa. For xa {0,10,20}, ya {0,5,8} and x 15 it gives 6.5.
		/// </summary>
		public int LinearInterpolation(double[] xa, double[] ya, int n, double x, ref double y)
		{
			int i;
			int Result = -1;

			try
			{
				// Teil 1: Routine
				if(ya.Length < xa.Length) 
				{
					throw(new Exception("ya.Length(" + ya.Length + ") < xa.Length(" + xa.Length + ")"));
				}
				
				for (i = 0; i < xa.Length-1; i++)	/* Durchlauf der Anzahl Argumente.		*/ 
				{
					// If the vector is roved down or up..
					if ((xa[i] <= x && x <= xa[i + 1] || xa[i + 1] <= x && x <= xa[i])) 
					{
						// do the interpolation on these two points
						y = Interpolation(xa[i], xa[i+1], ya[i], ya[i+1], x);
						//if out of bounds - break and return "-1"
						Result = 0;
						break;
					}
				} // Teil 1
				
			} 
			catch(Exception e)
			{
				LogMonitor.AddLogEntryLine(LogFilter.ILMF_MustLog, e.Message);
			}

			return Result;
		}

		/// <summary>
		/// Straight-line value at xu through (x1, y1) and (x2, y2).
		/// </summary>
		public double Interpolation(double x1, double x2, double y1, double y2, double xu)
		{
			return y1 + ((xu - x1)/(x2-x1)) * (y2 - y1);
		}

		public double HysteresisCalculation(double Value, double HysteresisInPercent, double ValueOpt, double Rotation)
		{
			// The offset is a percentage of ValueOpt, not of Value; 40 + 7% of 50 = 43.5.
			double Result = Value + (HysteresisInPercent / 100.0) * ValueOpt;

			return Result;
		}

		public double EtaOpt
		{
			get
			{
				return mEtaOpt;
			}
		}

		public double QOpt
		{
			get
			{
				return mQOpt;
			}
		}

		public double HOpt
		{
			get
			{
				return mHOpt;
			}
		}

		public double POpt
		{
			get
			{
				return mPOpt;
			}
		}

		private double mEtaOpt = 0.0;
		private double mQOpt = 0.0;
		private double mHOpt = 0.0;
		private double mPOpt = 0.0;
		
		public int CalculateOptValues()
		{
			int ret = -1;
			// eta is only recomputed when absent, so after CalculateCubicPolygon the vector it
			// already computed is reused.
			if(eta == null)
			{
				if(Q != null && H != null && P != null)
				{
					eta = CalculateETA(Q, H, P);
				}
			}

			if(eta != null && eta.Length > 0)
			{
				double dMax = -1.0;
				int iMax = -1;

				for(int i = 0; i < eta.Length; i++)
				{
					// The strict comparison keeps the first index on ties, and efficiencies of -1
					// or below are never selected.
					if(eta[i] > dMax)
					{
						dMax = eta[i];
						iMax = i;
					}
				}

				// QOpt, POpt and HOpt all come from the index of peak efficiency; ret stays -1
				// when no index was found.
				if(iMax != -1)
				{
					mEtaOpt = dMax;
					mQOpt = Q[iMax];
					mPOpt = P[iMax];
					mHOpt = H[iMax];

					ret = 0;
				}
			}

			return ret;
		}

		/// <summary>
		/// Gets the maximum value in this array and returns it's index
		/// </summary>
		/// <param name="VectorIn">Vector</param>
		/// <param name="MaxValue">MaxValue</param>
		public int GetMaxValue(double[] VectorIn, ref double MaxValue)
		{
			// Starting at -1 means an empty or all-negative vector returns index -1 with MaxValue
			// -1.
			double dMax = -1.0;
			int iMax = -1;

			for(int i = 0; i < VectorIn.Length; i++)
			{
				if(VectorIn[i] > dMax)
				{
					dMax = VectorIn[i];
					iMax = i;
				}
			}

			MaxValue = dMax;

			return iMax;
		}
		#endregion


    }
}
