namespace DRASATOR.DlStKit.PumpWare.Lib.KnowledgePD
{
    /// <summary>
    /// Motor facts derived from a rated (asynchronous) speed.
    /// </summary>
    public class PDKnowledge
    {
        /// <summary>
        /// Pole number and mains frequency (50 or 60 Hz) whose synchronous speed 120*f/poles lies
        /// next above the given speed, e.g. 2900 -> 2 poles 50 Hz, 1750 -> 4 poles 60 Hz.
        /// Leaves both unchanged for a speed of 0 or less.
        /// </summary>
        public static void CalculatePolesAndFrequencyFromRotation(double Rotation, ref int Poles, ref int Frequency)
        {
            double bestSlip = double.MaxValue;
            foreach (int f in new int[] { 50, 60 })
            {
                int pairs = Rotation > 0 ? (int)(60 * f / Rotation) : 0;
                if (pairs < 1)
                {
                    continue;
                }
                double slip = (60.0 * f / pairs - Rotation) / (60.0 * f / pairs);
                if (slip < bestSlip)
                {
                    bestSlip = slip;
                    Poles = 2 * pairs;
                    Frequency = f;
                }
            }
        }
    }
}
