/*
 * Builds the "SoftwareOpened" telemetry event from an application-info object and an app session
 * id. Each property setter stores its value in the base event's data dictionary under the
 * property's own name. So the XML from the base class gets one element per property: AppId,
 * AppName, AppVersion, AppSessionId, OS and OSVersion. A null application info throws before
 * anything is stored.
 */
using System;

namespace DRASATOR.BusinessModel.Tracking.TelemetryInternal
{
	public class SoftwareOpenedEvent : TelemetryEvent
	{
		public SoftwareOpenedEvent( DateTimeOffset timestamp, ApplicationInfo applicationInfo, Guid appSessionId ) : base( timestamp )
		{
			if( applicationInfo == null ) {
				throw new ArgumentNullException( nameof( applicationInfo ) );
			}

			// AppId is filled from the client device id, not from an application field, so the XML
			// element named AppId carries the device identifier.
			AppId = applicationInfo.ClientDeviceId;
			AppName = applicationInfo.ApplicationName;
			AppVersion = applicationInfo.ApplicationVersion;
			AppSessionId = appSessionId;
			OS = applicationInfo.OperatingSystem;
			OSVersion = applicationInfo.OSVersion;
		}

		public string AppId
		{
			get { return GetEventData<string>( ); }
			private set { SetEventData( value ); }
		}

		public string AppName
		{
			get { return GetEventData<string>( ); }
			private set { SetEventData( value ); }
		}

		public Guid AppSessionId
		{
			get { return GetEventData<Guid>( ); }
			private set { SetEventData( value ); }
		}

		public string AppVersion
		{
			get { return GetEventData<string>( ); }
			private set { SetEventData( value ); }
		}

		public override string EventId => "SoftwareOpened";

		public string OS
		{
			get { return GetEventData<string>( ); }
			private set { SetEventData( value ); }
		}

		public string OSVersion
		{
			get { return GetEventData<string>( ); }
			private set { SetEventData( value ); }
		}
	}
}
