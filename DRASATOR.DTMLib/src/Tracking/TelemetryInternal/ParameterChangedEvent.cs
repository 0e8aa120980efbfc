/*
 * Writes fixed keys straight into EventData, so XML element names come from these literals, not
 * from properties. A changed parameter is stored as new/old pairs of display value, raw value and
 * unit. Null entries, such as Old* fields a TrackingParameter never received, are dropped from the
 * XML.
 */
using System;

namespace DRASATOR.DTMLib.Tracking.TelemetryInternal
{
	public class ParameterChangedEvent : TelemetryEvent
	{
		public ParameterChangedEvent( DateTimeOffset timestamp, Guid deviceSessionId, IDTMLib.Tracking.TrackingParameter trackingParameter ) : base( timestamp )
		{
			EventData[ "DeviceSessionId" ] = deviceSessionId;
			EventData[ "ParameterId" ] = trackingParameter.MenuId;
			EventData[ "DisplayName" ] = trackingParameter.DisplayName;

			EventData[ "NewDisplayValue" ] = trackingParameter.DisplayValue;
			EventData[ "OldDisplayValue" ] = trackingParameter.OldDisplayValue;

			EventData[ "NewValue" ] = trackingParameter.Value;
			EventData[ "OldValue" ] = trackingParameter.OldValue;

			EventData[ "NewUnit" ] = trackingParameter.Unit;
			EventData[ "OldUnit" ] = trackingParameter.OldUnit;
		}

		public override string EventId => "ParameterChanged";
	}
}
