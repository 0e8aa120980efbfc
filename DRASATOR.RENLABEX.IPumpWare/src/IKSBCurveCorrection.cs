namespace DRASATOR.RENLABEX.IPumpWare
{
    /// <summary>
    /// Adjusts a pump curve to a motor's rated data. PumpRatedSpeedIn is passed by reference, so
    /// the call may change the caller's pump speed. PumpCurvesOut is always assigned, even when a
    /// non-zero code reports failure. GetErrorMessages returns the texts behind that code.
    /// </summary>
    public interface IKSBCurveCorrection
    {
        /// <summary>
        /// Performe curve correction based on rated frewuency and synchronous speed
        /// </summary>
        /// <param name="RatedFrequencyIn">Rated freqency of motor [Hz]</param>
        /// <param name="MotorRatedSpeedIn">Rated speed of motor [rpm]</param>
        /// <param name="MotorRatedPowerIn">Rated power of motor (P2) [kW]</param>
        /// <param name="PumpRatedSpeedIn">Pump rotational speed [rpm]</param>
        /// <param name="PumpCurvesIn">Initial pump curves</param>
        /// <param name="PumpCurvesOut">Corrected pump curves</param>
        /// <param name="PumpCurveFlatOut">Corrected pump curve is flat [true/false]</param>
        /// <returns>0 on success</returns>
        int CorrectCurves(double RatedFrequencyIn, double MotorRatedSpeedIn, double MotorRatedPowerIn, ref double PumpRatedSpeedIn, PumpCurves PumpCurvesIn, out PumpCurves PumpCurvesOut, ref bool PumpCurveFlatOut);

        /// <summary>
        /// Return error messages
        /// </summary>
        string[] GetErrorMessages();
    }
}
