namespace DRASATOR.DTMLib.OCX.TrendViewer
{
    /// <summary>
    /// Defines the basic properties of trend axes
    /// </summary>
    public abstract class TrendAxis
    {
        /// <summary>
        /// Common surface for the value axes and the time axis, so callers can set title,
        /// resolution and visibility alike.
        /// </summary>
        public abstract string Title { get; set; }

        public abstract double Resolution { get; set; }

        public abstract bool Visible { get; set; }

        public abstract bool Enabled { get; set; }

        public abstract bool Interactive { get; set; }
    }
}
