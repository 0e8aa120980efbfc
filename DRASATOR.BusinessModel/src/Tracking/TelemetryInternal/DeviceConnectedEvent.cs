/*
 * Wraps a device-connection telemetry record: the constructor copies the app and device session
 * ids, the device's id, firmware version and serial number, and its coordinates when known, into
 * event data through the property setters, and the getters read the values back by type.
 */
using System;

namespace DRASATOR.BusinessModel.Tracking.TelemetryInternal
{
	public class DeviceConnectedEvent : TelemetryEvent
	{
		public DeviceConnectedEvent (DateTimeOffset timestamp, Guid appSessionId, Guid deviceSessionId,
			DeviceInformation deviceInformation, Geolocation geolocation)
			: base (timestamp)
		{
			AppSessionId = appSessionId;
			DeviceSessionId = deviceSessionId;
			DeviceId = deviceInformation.DeviceId;
			FirmwareVersion = deviceInformation.FirmwareVersion;
			SerialNumber = deviceInformation.SerialNumber;
			// With an unknown location the latitude and longitude setters are never called, so the
			// event stores no coordinates.
			if (geolocation != Geolocation.Unknown) {
				Latitude = geolocation.Latitude;
				Longitude = geolocation.Longitude;
			}
		}

		public Guid AppSessionId {
			get { return GetEventData<Guid> (); }
			private set { SetEventData (value); }
		}

		public int DeviceId {
			get { return GetEventData<int> (); }
			set { SetEventData (value); }
		}

		public override string EventId { get { return "DeviceConnected"; } }

		public string FirmwareVersion {
			get { return GetEventData<string> (); }
			private set { SetEventData (value); }
		}

		public double? Latitude {
			get { return GetEventData<double?> (); }
			private set { SetEventData (value); }
		}

		public double? Longitude {
			get { return GetEventData<double?> (); }
			private set { SetEventData (value); }
		}

		public string SerialNumber {
			get { return GetEventData<string> (); }
			private set { SetEventData (value); }
		}

		public Guid DeviceSessionId {
			get { return GetEventData<Guid> (); }
			private set { SetEventData (value); }
		}
	}
}
