/*
 * Builds an eleven-value power polygon parameter array, either from pump curves read from a
 * knowledge-base file (FromDatabase) or from P, Q and H arrays supplied by the caller
 * (FromArrays). Both paths set the calculator's switch-on frequency to 50. They compute a cubic
 * polygon from motor power, speed and the curves, and a linear polygon from motor power alone.
 * They log the resulting points, then pack them with the calculator's frequencies in one fixed
 * order. The constructor passes its own SimpleObjectFactory to setIObjectFactory, and FromDatabase
 * later hands _IObjectFactory to PumpDataManager.
 */
using System;
using System.Collections.Generic;


using DRASATOR.DlStKit.IBaseLib.Logging;
using DRASATOR.DlStKit.BaseLib.Misc;
using DRASATOR.DlStKit.BaseLib.Factories;
using DRASATOR.DlStKit.PumpWare.Interfaces;
using DRASATOR.DlStKit.Resources.Constants;
using DRASATOR.DlStKit.PumpWare.Interfaces.Pumps;
using DRASATOR.DlStKit.PumpWare.Interfaces.PowerPolygon;
using DRASATOR.DlStKit.BaseLib;
using DRASATOR.DlStKit.PumpWare.Lib.KnowledgeBCA;
using DRASATOR.DlStKit.PumpWare.Lib.SAP;

namespace DRASATOR.DlStKit.PumpWare.Lib.PowerPolygon.ST
{
    public class PowerPolygon : SimpleObjectFactoryUser
    {

        SimpleObjectFactory simpleObjectFactory = new SimpleObjectFactory();

        public PowerPolygon()
            : base()
        {
            
            // The field initializer runs before this constructor body, so the factory registered
            // here is already constructed.
            setIObjectFactory(simpleObjectFactory);
        }



        #region Pubic Methods


        /// <summary>
        /// Frequency Convert from Database with Pump Reference and a Source Pump ID
        /// </summary>
        /// <param name="pathtocryptedSqlitefile">Reader fails if it's the crypted Knowledgebase sqlite</param>
        public ParamValues FromDatabase(
            String pathtocryptedSqlitefile,
            Control1Results Input
            )
        {
            ParamValues ret = new ParamValues();
            // Starting with an empty array means the method returns zero values, not null,
            // whenever the curve lookup does not return OK or an exception is caught.
            ret.PowerPolygonValues = new double[] { };
            PumpDataManager pumpDataManager = new PumpDataManager(_IObjectFactory);
            pumpDataManager.Assign(pathtocryptedSqlitefile);
            PowerPolygonCalculator ppcalculator = new PowerPolygonCalculator();
            ppcalculator.LogMonitor = _ILogMonitor;
            try
            {
                // GetCurves fills this list, and only its first entry is used for motor power,
                // speed and the curve arrays.
                List<IPumpData> pumpdatas;
                //Get reference RPM for Requested Version
                String rpm = pumpDataManager.getPumpRPM(Input.productFamily, Input.version).ToString();
                //Check if curves are available
                if (pumpDataManager.GetCurves(Input.series, Input.size, Input.stages, rpm, out pumpdatas) == CommonErrorCodes.OK)
                {

                    PPPoint[] PointsCubic = new PPPoint[] { };
                    PPPoint[] PointsLinear = new PPPoint[] { };
                    // The motor power is looked up through the first curve's CSVKey and feeds both
                    // the cubic and the linear polygon.
                    double P3 = pumpDataManager.GetMotorPower(pumpdatas[0].CSVKey);

                    // FSwitchOn is set before either calculation runs, and the same value is
                    // written out at index 3 of the result.
                    ppcalculator.FSwitchOn = 50;
                    ppcalculator.CalculateCubicPolygon(
                        P3, pumpdatas[0].Drehzahl, pumpdatas[0].Q, pumpdatas[0].H, pumpdatas[0].P, ref PointsCubic);
                    ppcalculator.CalculateLinearPolygon(P3, ref PointsLinear);

                    // The logging reads PointsCubic[0..1] and PointsLinear[0..3], so the
                    // calculators must have replaced the empty arrays through ref; otherwise the
                    // indexing throws and the catch below handles it.
                    _ILogMonitor.AddLogEntryLine(LogFilter.ILMF_Info,
                        "Cubic: P1 = {0} / f1 = {1} Hz, P2 = {2} / f2 = {3} Hz",
                        new object[] { PointsCubic[0].P, PointsCubic[0].f, PointsCubic[1].P, PointsCubic[1].f });

                    _ILogMonitor.AddLogEntryLine(LogFilter.ILMF_Info, "Linear: P1 = {0} / f1 = {1} Hz, P2 = {2} / f2 = {3} Hz P3 = {4} / f1 = {5} Hz, P4 = {6} / f2 = {7} Hz",
                        new object[] { PointsLinear[0].P, PointsLinear[0].f, PointsLinear[1].P, PointsLinear[1].f,
                        PointsLinear[2].P, PointsLinear[2].f, PointsLinear[3].P, PointsLinear[3].f });

                    // Consumers read the result by position: indexes 0 and 1 hold 1.0, then
                    // FNominal, FSwitchOn, FSwitchOff, cubic P1 and P2, and linear P1 to P4.
                    List<double> resultValues = new List<double>();

                    resultValues.Add(1.0);
                    resultValues.Add(1.0);
                    resultValues.Add(ppcalculator.FNominal);
                    resultValues.Add(ppcalculator.FSwitchOn);
                    resultValues.Add(ppcalculator.FSwitchOff);
                    resultValues.Add(PointsCubic[0].P);
                    resultValues.Add(PointsCubic[1].P);
                    resultValues.Add(PointsLinear[0].P);
                    resultValues.Add(PointsLinear[1].P);
                    resultValues.Add(PointsLinear[2].P);
                    resultValues.Add(PointsLinear[3].P);

                    ret.PowerPolygonValues = resultValues.ToArray();
                }

                
            }
            catch(Exception ex)
            {
                // The assignment of ret.PowerPolygonValues is the last step in the try, so after
                // an exception the caller gets the empty array.
                _ILogMonitor2.LogException("PowerPolygon.FromDatabase:",ex);
            }

            return ret;
        }

        /// <summary>
        /// Unlike FromDatabase, this method has no try/catch, so any exception from the calculator
        /// or from the indexing below reaches the caller.
        /// </summary>
        public ParamValues FromArrays(Control2Results Input)
        {
            ParamValues ret = new ParamValues();
            PowerPolygonCalculator ppcalculator = new PowerPolygonCalculator();

            
            // The largest value in the P curve drives the default motor size; for example, P =
            // {3.2, 5.1, 4.0} gives 5.1.
            double pmax = GetPMaxCurve(Input.P);

            // The default standard motor power is derived from the curve maximum passed as a
            // string, and the rated speed defaults to 2900.
            double motorpower = Motor.GetStandardMotorPowerValue(pmax.ToString(), 1);
            double RatedSpeedPump = 2900;

            //Prüfe den Input Type
            if (Input is Control2Results2)
            {
                // A Control2Results2 input replaces both defaults with its own MotorPower and
                // RatedSpeedPump, even when they are zero.
                Control2Results2 control2Results2 = Input as Control2Results2;

                if (control2Results2 != null)
                {
                    motorpower = control2Results2.MotorPower;
                    RatedSpeedPump = control2Results2.RatedSpeedPump;
                }

            }
            //Berechnung für die Polygonkurven
            
            PPPoint[] PointsCubic = new PPPoint[]{};
            PPPoint[] PointsLinear = new PPPoint[]{};

            ppcalculator.FSwitchOn = 50;
            ppcalculator.CalculateCubicPolygon(motorpower, RatedSpeedPump, Input.Q, Input.H, Input.P, ref PointsCubic);
            ppcalculator.CalculateLinearPolygon(motorpower, ref PointsLinear);

            _ILogMonitor.AddLogEntryLine(LogFilter.ILMF_Info,
                "Cubic: P1 = {0} / f1 = {1} Hz, P2 = {2} / f2 = {3} Hz",
                new object[] { PointsCubic[0].P, PointsCubic[0].f, PointsCubic[1].P, PointsCubic[1].f });

            _ILogMonitor.AddLogEntryLine(LogFilter.ILMF_Info, "Linear: P1 = {0} / f1 = {1} Hz, P2 = {2} / f2 = {3} Hz P3 = {4} / f1 = {5} Hz, P4 = {6} / f2 = {7} Hz",
                new object[] { PointsLinear[0].P, PointsLinear[0].f, PointsLinear[1].P, PointsLinear[1].f,
                PointsLinear[2].P, PointsLinear[2].f, PointsLinear[3].P, PointsLinear[3].f });
            

            List<double> resultValues = new List<double>();

            resultValues.Add(1.0);
            resultValues.Add(1.0);
            resultValues.Add(ppcalculator.FNominal);
            resultValues.Add(ppcalculator.FSwitchOn);
            resultValues.Add(ppcalculator.FSwitchOff);
            resultValues.Add(PointsCubic[0].P);
            resultValues.Add(PointsCubic[1].P);
            resultValues.Add(PointsLinear[0].P);
            resultValues.Add(PointsLinear[1].P);
            resultValues.Add(PointsLinear[2].P);
            resultValues.Add(PointsLinear[3].P);

            ret.PowerPolygonValues = resultValues.ToArray();

            return ret;
        }

        

        #endregion


        #region Private Methods

        /// <summary>
        /// Because the running maximum starts at 0, an empty array or an array of only negative
        /// values yields 0, and a null array throws.
        /// </summary>
        private double GetPMaxCurve(Double[] p)
        {
            //get max value for P;
            double Pmax = 0;
            for (int i = 0; i < p.Length; ++i)
            {
            if (p[i]> Pmax)
            {
            Pmax = p[i];
            }
            }

            return Pmax;
        }

        #endregion
    }
}
