/*
 * Contract for turning parallel Q, H and P curve arrays into cubic and linear power polygons of
 * power-frequency points, with a status code.
 */
namespace DRASATOR.DlStKit.PumpWare.Interfaces.PowerPolygon
{
    /// <summary>
    /// One polygon vertex: power P paired with frequency f, both zero until set.
    /// </summary>
    public class PPPoint
    {
        public double P = 0.0;
        public double f = 0.0;
    }

    // Return from Calculate()
    public enum ReturnValue : int
    {
        OK = 0,
        CubicPolygonInvalid = 1,
        LinearPolygonInvalid = 2,
        InputDataError = 3,
        ErrorUnspecified = 4,
    };

    public interface IPowerPolygonCalculator
    {
        ReturnValue Calculate(double RatedPowerMotor, double RatedFrequencyPump,
            double[] QIn, double[] HIn, double[] PIn,
            out PPPoint[] PPCubicOut, out PPPoint[] PPLinearOut);
    }
}
