using System;
using System.Collections.Generic;
using DRASATOR.DlStKit.BaseLib.Converter;

namespace DRASATOR.DlStKit.PumpWare.Lib.PumpMeter.Knowledge
{
    /// <summary>
    /// Moves a pump curve (Q, H, P given at the pump speed npPN) to the speed the motor really
    /// runs at in each point. The asynchronous motor runs at its synchronous speed without load
    /// and at nMotN at its rated power pMotN, its slip growing with the load; the point's power in
    /// turn follows the speed (affinity laws: Q ~ n, H ~ n², P ~ n³). Each point's speed nAggr is
    /// found by iterating both; getErrGain is that iteration's largest error gain, which must stay
    /// below maxErrGain, and no point may need more than the motor's rated power.
    /// </summary>
    public class DRASATORHeadCurveCorrector
    {
        public enum ConvertionType
        {
            FlowRate,
            Head,
            Power
        }

        /// <summary>Rated frequency [Hz], rated motor speed [1/min], rated motor power [kW], rated pump speed [1/min].</summary>
        public double fN = 50;
        public double nMotN = 0;
        public double pMotN = 0;
        public double npPN = 0;

        /// <summary>A head curve losing less than this part of its shut-off head is flat.</summary>
        public double FlatCurveLimit = 0.1;
        public double maxErrGain = 1.0;
        public bool bFlatCurve = false;
        public List<string> ErrorMessages = new List<string>();

        public double[] qOrg = new double[0], hOrg = new double[0], pOrg = new double[0];
        public double[] qAggr = new double[0], hAggr = new double[0], pAggr = new double[0], nAggr = new double[0];
        private double mErrGain = 0;

        public void Init(int NumberOfPoints)
        {
            qOrg = new double[NumberOfPoints];
            hOrg = new double[NumberOfPoints];
            pOrg = new double[NumberOfPoints];
            qAggr = new double[NumberOfPoints];
            hAggr = new double[NumberOfPoints];
            pAggr = new double[NumberOfPoints];
            nAggr = new double[NumberOfPoints];
            ErrorMessages.Clear();
            bFlatCurve = false;
            mErrGain = 0;
        }

        /// <summary>
        /// Affinity laws: a value at speed RotPump moved to speed RotMotor.
        /// </summary>
        public static double ConvertPointValue(ConvertionType Type, double Value, double RotMotor, double RotPump)
        {
            double r = RotMotor / RotPump;
            switch (Type)
            {
                case ConvertionType.FlowRate: return Value * r;
                case ConvertionType.Head: return Value * r * r;
                default: return Value * r * r * r;
            }
        }

        public void setValue(ConvertionType Type, int Index, string Value)
        {
            Org(Type)[Index] = FloatConverter.ToDouble(Value);
        }

        /// <summary>
        /// The corrected value of a point.
        /// </summary>
        public double getValue(ConvertionType Type, int Index)
        {
            return Type == ConvertionType.FlowRate ? qAggr[Index] : Type == ConvertionType.Head ? hAggr[Index] : pAggr[Index];
        }

        private double[] Org(ConvertionType Type)
        {
            return Type == ConvertionType.FlowRate ? qOrg : Type == ConvertionType.Head ? hOrg : pOrg;
        }

        public double getErrGain()
        {
            return mErrGain;
        }

        /// <summary>
        /// Returns 0 when the corrected curves are calculated, -1 with ErrorMessages otherwise.
        /// </summary>
        public int calculateCurves()
        {
            int n = qOrg.Length;
            if (fN <= 0 || nMotN <= 0 || npPN <= 0 || pMotN <= 0 || nMotN > 60 * fN || hOrg.Length < n || pOrg.Length < n)
            {
                ErrorMessages.Add(string.Format("Kennlinienkorrektur: ungültige Motor- oder Pumpendaten (fN={0}, nMotN={1}, pMotN={2}, npPN={3})", fN, nMotN, pMotN, npPN));
                return -1;
            }
            // synchronous speed: the next one above the rated speed (pole pairs 1, 2, 3, ...)
            double nSync = 60 * fN / Math.Floor(60 * fN / nMotN);
            double slipPerKW = (nSync - nMotN) / pMotN;
            mErrGain = 0;
            for (int i = 0; i < n; i++)
            {
                double speed = nMotN, power = pOrg[i];
                for (int k = 0; k < 100; k++)
                {
                    power = ConvertPointValue(ConvertionType.Power, pOrg[i], speed, npPN);
                    double next = nSync - slipPerKW * power;
                    bool done = Math.Abs(next - speed) < 1e-6;
                    speed = next;
                    if (done) break;
                }
                // d(speed)/d(speed) of one iteration step: slip change per power change times dP/dn
                double gain = slipPerKW * 3 * pOrg[i] * speed * speed / (npPN * npPN * npPN);
                mErrGain = Math.Max(mErrGain, gain);
                nAggr[i] = speed;
                qAggr[i] = ConvertPointValue(ConvertionType.FlowRate, qOrg[i], speed, npPN);
                hAggr[i] = ConvertPointValue(ConvertionType.Head, hOrg[i], speed, npPN);
                pAggr[i] = ConvertPointValue(ConvertionType.Power, pOrg[i], speed, npPN);
                if (pAggr[i] > pMotN)
                {
                    ErrorMessages.Add(string.Format("Kennlinienkorrektur: Punkt {0} braucht {1:0.###} kW, mehr als die Motornennleistung {2} kW", i, pAggr[i], pMotN));
                }
            }
            if (mErrGain >= maxErrGain)
            {
                ErrorMessages.Add(string.Format("Kennlinienkorrektur: Fehlerverstärkung {0:0.###} nicht unter {1}", mErrGain, maxErrGain));
            }
            if (ErrorMessages.Count > 0)
            {
                return -1;
            }
            bFlatCurve = n > 0 && hAggr[0] > 0 && (hAggr[0] - hAggr[n - 1]) / hAggr[0] < FlatCurveLimit;
            return 0;
        }
    }
}
