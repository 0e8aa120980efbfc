/*
 * Turns tracking calls into telemetry events, renders each as an XML document and hands it to the
 * message buffer, which holds it until SendPendingMessagesAsync forwards the pending messages to
 * the server. TrackAppSessionAsync creates an app session ID that is stamped onto every
 * device-connected event. Each device-connected event in turn creates a device session ID, which
 * callers pass back to the parameter methods. The app session ID is static, so all instances share
 * it. The set of device sessions whose full parameter read was already queued belongs to each
 * instance.
 */
using DRASATOR.BusinessModel.Tracking.TelemetryInternal;
using DRASATOR.IDTMLib.Tracking;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
#pragma warning disable 4014

namespace DRASATOR.BusinessModel.Tracking
{
    /// <summary>
    /// Real service tracking class that sends telemetry to the cloud back-end
    /// </summary>
    public sealed class CloudTelemetryTracker : ITelemetryTracker
    {
        /// <summary>
        /// Guid.Empty means no app session has started yet; TrackDeviceConnectedAsync checks for it
        /// and opens a session on demand before building its event.
        /// </summary>
        private static Guid mAppSessionId = Guid.Empty;
        private readonly ApplicationInfo mApplicationInfo;
        private readonly IGeolocationProvider mGeolocationProvider;
        private readonly IMessageBuffer<System.Xml.Linq.XDocument> mMessageBuffer;
        /// <summary>
        /// Device session IDs whose read-all-parameters event was already queued, so the full
        /// parameter list goes out at most once per device session.
        /// </summary>
        private ISet<Guid> mTransmittedParametersforDeviceSessions = new HashSet<Guid>();

        /// <summary>
        /// Creates a new instance of <see cref="CloudTelemetryTracker"/> given the application information and the message buffer.
        /// </summary>
        /// <param name="applicationInfo"></param>
        /// <param name="messageBuffer"></param>
        public CloudTelemetryTracker(ApplicationInfo applicationInfo, IMessageBuffer<System.Xml.Linq.XDocument> messageBuffer, IGeolocationProvider geolocationProvider)
        {
            mApplicationInfo = applicationInfo ?? throw new ArgumentNullException(nameof(applicationInfo));
            mMessageBuffer = messageBuffer ?? throw new ArgumentNullException(nameof(messageBuffer));
            mGeolocationProvider = geolocationProvider ?? throw new ArgumentNullException(nameof(IGeolocationProvider));
        }

        /// <summary>
        /// Sends pending messages to the server.
        /// </summary>
        /// <returns></returns>
        public Task SendPendingMessagesAsync()
        {
            return mMessageBuffer.SendPendingMessagesAsync();
        }

        public async Task TrackAppSessionAsync()
        {
            // Every call starts a new app session, and later device-connected events carry this
            // new ID.
            mAppSessionId = Guid.NewGuid();
            var telemetryEvent = new SoftwareOpenedEvent(DateTimeOffset.Now, mApplicationInfo, mAppSessionId);
            await QueueEventAsync(telemetryEvent).ConfigureAwait(false);
        }

        public async Task<Guid> TrackDeviceConnectedAsync(int deviceId, string serialNumber, string firmwareVersion)
        {
            if (mAppSessionId == Guid.Empty)
            {
                await TrackAppSessionAsync();
            }
            var deviceInformation = new DeviceInformation {DeviceId = deviceId, SerialNumber = serialNumber, FirmwareVersion = firmwareVersion};
            var geolocation = await mGeolocationProvider.GetLocationAsync().ConfigureAwait(false);
            // Returned to the caller, who passes it to the parameter tracking methods so their
            // events are linked to this connection.
            var deviceSessionId = Guid.NewGuid();
            var telemetryEvent = new DeviceConnectedEvent(DateTimeOffset.Now, mAppSessionId, deviceSessionId, deviceInformation, geolocation);
            await QueueEventAsync(telemetryEvent).ConfigureAwait(false);
            return deviceSessionId;
        }

        public async Task TrackParameterChangedAsync(Guid deviceSessionId, TrackingParameter parameter)
        {
            var telemetryEvent = new ParameterChangedEvent(DateTimeOffset.Now, deviceSessionId, parameter);
            await QueueEventAsync(telemetryEvent).ConfigureAwait(false);
        }

        public async Task TrackReadAllParametersAsync(Guid deviceSessionId, IEnumerable<TrackingParameter> readParameter)
        {
            if (!mTransmittedParametersforDeviceSessions.Contains(deviceSessionId))
            {
                var telemetryEvent = new ReadParameterEvent(DateTimeOffset.Now, deviceSessionId, readParameter);
                await QueueEventAsync(telemetryEvent).ConfigureAwait(false);
                // Added only after queueing completes, so if QueueMessageAsync throws, the session
                // stays unmarked and a later call queues the read again.
                mTransmittedParametersforDeviceSessions.Add(deviceSessionId);
            }
        }
        private async Task QueueEventAsync(TelemetryEvent telemetryEvent)
        {
            var xml = telemetryEvent.CreateXDocument();

            await mMessageBuffer.QueueMessageAsync(xml).ConfigureAwait(false);
        }
    }
}
