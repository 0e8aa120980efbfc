/*
 * Records one parameter change against a device session: the constructor copies the parameter's
 * menu id, display name, new and old display values, raw values and units into EventData under
 * fixed keys, and EventId names the event kind.
 */
using System;
using DRASATOR.IDTMLib.Tracking;

namespace DRASATOR.BusinessModel.Tracking.TelemetryInternal
{
	public class ParameterChangedEvent : TelemetryEvent
	{
		public ParameterChangedEvent (DateTimeOffset timestamp, Guid deviceSessionId,
			TrackingParameter trackingParameter) : base (timestamp)
		{
			EventData["DeviceSessionId"] = deviceSessionId;
			EventData["ParameterId"] = trackingParameter.MenuId;
			EventData["DisplayName"] = trackingParameter.DisplayName;
			EventData["NewDisplayValue"] = trackingParameter.DisplayValue;
			EventData["OldDisplayValue"] = trackingParameter.OldDisplayValue;
			EventData["NewValue"] = trackingParameter.Value;
			EventData["OldValue"] = trackingParameter.OldValue;
			EventData["NewUnit"] = trackingParameter.Unit;
			EventData["OldUnit"] = trackingParameter.OldUnit;
		}

		public override string EventId { get { return "ParameterChanged"; } }
	}
}
