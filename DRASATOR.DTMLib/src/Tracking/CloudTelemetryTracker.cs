/*
 * Turns tracking calls into telemetry events, converts each event to an XDocument and queues it in
 * a message buffer, which later sends pending messages on request. An app session id ties events
 * together. A device connection starts an app session if none exists yet, then returns a new
 * device session id. Callers pass that id to the parameter methods. A full parameter read is
 * queued at most once per device session id seen by this instance.
 */
using DRASATOR.DTMLib.Tracking.TelemetryInternal;
using DRASATOR.IDTMLib.Tracking;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;

namespace DRASATOR.DTMLib.Tracking
{
    public sealed class CloudTelemetryTracker : ITelemetryTracker
    {
        private readonly ApplicationInfo mApplicationInfo;
        private readonly IGeolocationProvider mGeolocationProvider;
        private readonly IMessageBuffer<XDocument> mMessageBuffer;
        /// <summary>
        /// Static, so every tracker instance shares one app session id; Guid.Empty means no session
        /// has been started in this process yet.
        /// </summary>
        private static Guid mAppSessionId = Guid.Empty;
        /// <summary>
        /// Per-instance, in-memory record of device sessions whose full parameter read has already
        /// been queued.
        /// </summary>
        private ISet<Guid> mTransmittedParametersforDeviceSessions = new HashSet<Guid>(); 

        public CloudTelemetryTracker(ApplicationInfo applicationInfo, IMessageBuffer<XDocument> messageBuffer, IGeolocationProvider geolocationProvider)
        {
            if (applicationInfo == null)
            {
                throw new ArgumentNullException("applicationInfo");
            }

            if (messageBuffer == null)
            {
                throw new ArgumentNullException("messageBuffer");
            }

            if (geolocationProvider == null)
            {
                throw new ArgumentNullException("IGeolocationProvider");
            }

            mApplicationInfo = applicationInfo;
            mMessageBuffer = messageBuffer;
            mGeolocationProvider = geolocationProvider;
        }

        public Task SendPendingMessagesAsync()
        {
            return mMessageBuffer.SendPendingMessagesAsync();
        }

        public async Task TrackAppSessionAsync()
        {
            // Every call replaces the shared id, so later device events refer to the newest app
            // session.
            mAppSessionId = Guid.NewGuid();
            var telemetryEvent = new SoftwareOpenedEvent(DateTimeOffset.Now, mApplicationInfo, mAppSessionId);

            await QueueEventAsync(telemetryEvent)
                .ConfigureAwait(false);
        }

        public async Task<Guid> TrackDeviceConnectedAsync(int deviceId, string serialNumber, string firmwareVersion)
        {
            // Opens an app session first so the connect event is not created with an empty app
            // session id.
            if (mAppSessionId == Guid.Empty)
            {
                await TrackAppSessionAsync();
            }
            
            var deviceInformation = new DeviceInformation
            {
                DeviceId = deviceId,
                SerialNumber = serialNumber,
                FirmwareVersion = firmwareVersion
            };

            // The location is awaited before the event is built, so the event timestamp is taken
            // after the lookup completes.
            var geolocation = await mGeolocationProvider
                .GetLocationAsync()
                .ConfigureAwait(false);

            // The returned id links later parameter events to this connection.
            var deviceSessionId = Guid.NewGuid();
            var telemetryEvent = new DeviceConnectedEvent(DateTimeOffset.Now, mAppSessionId, deviceSessionId, deviceInformation, geolocation);

            await QueueEventAsync(telemetryEvent)
                .ConfigureAwait(false);

            return deviceSessionId;
        }

        public async Task TrackParameterChangedAsync(Guid deviceSessionId, TrackingParameter parameter)
        {
            var telemetryEvent = new ParameterChangedEvent(DateTimeOffset.Now, deviceSessionId, parameter);

            await QueueEventAsync(telemetryEvent)
                .ConfigureAwait(false);
        }

        public async Task TrackReadAllParametersAsync(Guid deviceSessionId, IEnumerable<TrackingParameter> readParameter)
        {
            // Only the first read per device session is queued; repeated calls with the same id
            // return without queueing.
            if (mTransmittedParametersforDeviceSessions.Contains(deviceSessionId))
            {
                return;
            }
                var telemetryEvent = new ReadParameterEvent(DateTimeOffset.Now, deviceSessionId, readParameter);

                await QueueEventAsync(telemetryEvent)
                    .ConfigureAwait(false);

                // Recorded only after queueing succeeds, so if queueing throws, a later call for
                // the same session tries again.
                mTransmittedParametersforDeviceSessions.Add(deviceSessionId);
        }

        private async Task QueueEventAsync(TelemetryEvent telemetryEvent)
        {
            // The buffer stores and sends XDocuments, so each event is serialized here before
            // queueing.
            var telemetryDocument = telemetryEvent.CreateXDocument();

            await mMessageBuffer.QueueMessageAsync(telemetryDocument)
                .ConfigureAwait(false);
        }
    }
}
