/*
 * Declares asynchronous telemetry calls: one for the app session, one for a device connection that
 * returns a Guid, per-parameter read and change calls that take a Guid device session id, and a
 * flush of pending messages.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DRASATOR.IDTMLib.Tracking
{
    /// <summary>
    /// Tracks telemetry data while using DTM library.
    /// </summary>
    public interface ITelemetryTracker
    {
        Task TrackAppSessionAsync();

        Task<Guid> TrackDeviceConnectedAsync(int deviceId, string serialNumber, string firmwareVersion);

        Task TrackReadAllParametersAsync(Guid deviceSessionId, IEnumerable<TrackingParameter> readParameter);
        
        Task TrackParameterChangedAsync(Guid deviceSessionId, TrackingParameter parameter);

        Task SendPendingMessagesAsync();
    }
}
