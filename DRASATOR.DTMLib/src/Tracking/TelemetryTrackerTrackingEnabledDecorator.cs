/*
 * Wraps another ITelemetryTracker and forwards each call only while the supplied predicate returns
 * true. The predicate is evaluated on every call, so switching tracking on or off takes effect at
 * once without rebuilding the tracker.
 */
namespace DRASATOR.DTMLib.Tracking
{
	using DRASATOR.IDTMLib.Tracking;
	using System;
	using System.Collections.Generic;
	using System.Threading.Tasks;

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
			// With tracking off, no device session is created and callers receive Guid.Empty
			// instead of a session id.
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
		/// The call is passed as a delegate, so the wrapped tracker is not invoked at all when
		/// tracking is off; a completed task is returned instead.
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
