namespace DRASATOR.IDTMLib.Tracking
{
    /// <summary>
    /// Tracking service to get the telemerty tracker object.
    /// </summary>
    public interface ITelemetryTrackerService
    {
        /// <summary>
        /// The caller gets the tracker through this call instead of building one.
        /// </summary>
        ITelemetryTracker GetTelemetryTracker();
    }
}
