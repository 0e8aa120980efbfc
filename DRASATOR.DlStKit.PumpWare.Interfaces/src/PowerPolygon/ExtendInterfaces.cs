/*
 * Interfaces that widen the power-polygon calculator with settable physical constants,
 * switch-on/off frequencies, hysteresis, pump-count limits, motor pole count and rated
 * frequencies, plus a development variant adding a nominal frequency and a separate linear-polygon
 * step.
 */
namespace DRASATOR.DlStKit.PumpWare.Interfaces.PowerPolygon
{
    public interface IPowerPolygonCalculatorEx : IPowerPolygonCalculator
    {
        double Rho { get; set; }
        double G { get; set; }

        double FSwitchOn { get; set; }
        double FSwitchOff { get; set; }
        double Hysteresis { get; set; }
        int NumberOfPumpsBase { get; set; }
        int NMinPump { get; set; }
        int NMaxPump { get; set; }
        int NumberOfMotorPoles { get; set; }
        bool SupremeMotor { get; set; }

        double RatedFrequencyMotor { get; set; }
        double RatedFrequencyPump { get; set; }

    }

    public interface IPowerPolygonCalculatorDevelop : IPowerPolygonCalculatorEx, IPowerPolygonCalculator
    {
        double FNominal { get; set; }
        /// <summary>
        /// Returns an int status rather than ReturnValue; the linear points come back through the
        /// out array.
        /// </summary>
        int CalculateLinearPolygon(double RatedPowerMotor, out PPPoint[] PPLinearOut);
    }

}
