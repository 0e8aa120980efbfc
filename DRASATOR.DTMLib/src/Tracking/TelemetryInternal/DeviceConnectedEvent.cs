/*
 * Records a device connection: app and device session ids, device id, firmware, serial number and,
 * when known, the position. Values go through property accessors into the base data dictionary, so
 * XML element names equal the property names.
 */
using System;

namespace DRASATOR.DTMLib.Tracking.TelemetryInternal
{
	public class DeviceConnectedEvent : TelemetryEvent
	{
		public DeviceConnectedEvent( DateTimeOffset timestamp, Guid appSessionId, Guid deviceSessionId, DeviceInformation deviceInformation, Geolocation geolocation ) : base( timestamp )
		{
			AppSessionId = appSessionId;
			DeviceSessionId = deviceSessionId;
			DeviceId = deviceInformation.DeviceId;
			FirmwareVersion = deviceInformation.FirmwareVersion;
			SerialNumber = deviceInformation.SerialNumber;

			// For an unknown location, Latitude and Longitude are never stored, so the XML has no
			// position elements. Their getters then return null.
			if( geolocation != Geolocation.Unknown ) {
				Latitude = geolocation.Latitude;
				Longitude = geolocation.Longitude;
			}
		}

		public Guid AppSessionId
		{
			get { return GetEventData<Guid>( ); }
			private set { SetEventData( value ); }
		}

		public int DeviceId
		{
			get { return GetEventData<int>( ); }
			// Unlike the other properties, this setter is public, so DeviceId can be changed after
			// construction and the change shows up in the XML.
			set { SetEventData( value ); }
		}

		public override string EventId => "DeviceConnected";

		public string FirmwareVersion
		{
			get { return GetEventData<string>( ); }
			private set { SetEventData( value ); }
		}

		public double? Latitude
		{
			get { return GetEventData<double?>( ); }
			private set { SetEventData( value ); }
		}

		public double? Longitude
		{
			get { return GetEventData<double?>( ); }
			private set { SetEventData( value ); }
		}

		public string SerialNumber
		{
			get { return GetEventData<string>( ); }
			private set { SetEventData( value ); }
		}

		public Guid DeviceSessionId
		{
			get { return GetEventData<Guid>( ); }
			private set { SetEventData( value ); }
		}
	}
}
