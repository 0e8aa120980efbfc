using System;
using DRASATOR.DlStKit.BaseLib.Converter;
using DRASATOR.DlStKit.PumpWare.Lib.KnowledgePD;
using DRASATOR.DlStKit.PumpWare.Lib.SAP;

namespace DRASATOR.DlStKit.PumpWare.Lib.PumpMeter.Knowledge
{
    /// <summary>
    /// Virtual motor of a pump delivered without motor (EN733, ISO2858/5199): frequency and poles
    /// from the pump speed, the speed itself, and the standard motor size above the pump's
    /// largest power (duty point or curve).
    /// </summary>
    public class DRASATORFigure0Pumps
    {
        public string RTTNL_PUMP_SPD = "";
        public string PUMP_PWR_MAX_DUTY_PNT = "";
        public string PUMP_PWR_MAX_CRV = "";

        public double dblFrequency = 0;
        public double dblPoles = 0;
        public double dblVirtualMotorSPD = 0;
        public double dblVirtualMotorPWR = 0;

        /// <summary>
        /// False when the pump speed or power is missing.
        /// </summary>
        public bool Calculate()
        {
            double speed = FloatConverter.ToDouble(RTTNL_PUMP_SPD);
            double power = Math.Max(FloatConverter.ToDouble(PUMP_PWR_MAX_DUTY_PNT), FloatConverter.ToDouble(PUMP_PWR_MAX_CRV));
            int poles = 0, frequency = 0;
            PDKnowledge.CalculatePolesAndFrequencyFromRotation(speed, ref poles, ref frequency);
            if (poles == 0 || power <= 0)
            {
                return false;
            }
            dblFrequency = frequency;
            dblPoles = poles;
            dblVirtualMotorSPD = speed;
            dblVirtualMotorPWR = Motor.GetStandardMotorPowerValue(power.ToString(), 1);
            return true;
        }
    }
}
