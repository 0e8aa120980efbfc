/*
 * Wraps another tracker and forwards each call only while the supplied predicate returns true. The
 * predicate is checked again on every call, so the setting can change at runtime. When it returns
 * false, the call completes without doing anything, and TrackDeviceConnectedAsync returns
 * Guid.Empty instead of a device session ID.
 */
using DRASATOR.IDTMLib.Tracking;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace DRASATOR.BusinessModel.Tracking
{
    public class TelemetryTrackerTrackingEnabledDecorator : ITelemetryTracker
    {
        private readonly ITelemetryTracker mTracker;
        private readonly Func<bool> mIsTrackingToCloudEnabled;
        public TelemetryTrackerTrackingEnabledDecorator(ITelemetryTracker tracker, Func<bool> isTrackingEnabled)
        {
            mTracker = tracker;
            mIsTrackingToCloudEnabled = isTrackingEnabled;
        }

        public Task SendPendingMessagesAsync()
        {
            return ForwardFunctionIfTrackingEnabled(mTracker.SendPendingMessagesAsync);
        }
        public Task TrackAppSessionAsync()
        {
            return ForwardFunctionIfTrackingEnabled(mTracker.TrackAppSessionAsync);
        }

        public async Task<Guid> TrackDeviceConnectedAsync(int deviceId, string serialNumber, string firmwareVersion)
        {
            if (mIsTrackingToCloudEnabled())
            {
                return await mTracker.TrackDeviceConnectedAsync(deviceId, serialNumber, firmwareVersion);
            }
            // Callers get this value when tracking is off and may still pass it on to the
            // parameter methods, which are then gated by the predicate again.
            return Guid.Empty;
        }

        public Task TrackParameterChangedAsync(Guid deviceSessionId, TrackingParameter parameter)
        {
            return ForwardFunctionIfTrackingEnabled(() => mTracker.TrackParameterChangedAsync(deviceSessionId, parameter));
        }

        public Task TrackReadAllParametersAsync(Guid deviceSessionId, IEnumerable<TrackingParameter> readParameter)
        {
            return ForwardFunctionIfTrackingEnabled(() => mTracker.TrackReadAllParametersAsync(deviceSessionId, readParameter));
        }

        /// <summary>
        /// Shared gate for the Task-returning methods. The predicate is evaluated at call time, and
        /// the inner call is awaited, so its exceptions reach the caller.
        /// </summary>
        private async Task ForwardFunctionIfTrackingEnabled(Func<Task> function)
        {
            if (mIsTrackingToCloudEnabled())
            {
                await function();
            }
        }
    }
}
