namespace DRASATOR.RENLABEX.IPumpWare
{
    /// <summary>
    /// Container for one pump curve; Q, H and P are parallel arrays, so index i of each describes
    /// the same operating point.
    /// </summary>
    public class PumpCurves
    {
        /// <summary>
        /// Flow array
        /// </summary>
        public double[] Q;
        /// <summary>
        /// Head array [m]
        /// </summary>
        public double[] H;
        /// <summary>
        /// Power array [kW]
        /// </summary>
        public double[] P;
    }
}
