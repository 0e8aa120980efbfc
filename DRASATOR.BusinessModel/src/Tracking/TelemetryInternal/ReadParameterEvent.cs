/*
 * Records a full parameter read for one device session; the parameters are kept as a sequence
 * instead of event data and become XML only when CreateXDocument runs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using DRASATOR.IDTMLib.Tracking;

namespace DRASATOR.BusinessModel.Tracking.TelemetryInternal
{
	public class ReadParameterEvent : TelemetryEvent
	{
		public ReadParameterEvent (DateTimeOffset timestamp, Guid deviceSessionId, IEnumerable<TrackingParameter> parameters)
			: base (timestamp)
		{
			EventData["DeviceSessionId"] = deviceSessionId;
			Parameters = parameters;
		}

		public override string EventId { get { return "ReadParameter"; } }
		public IEnumerable<TrackingParameter> Parameters { get; internal set; }

		public override XDocument CreateXDocument ()
		{
			// Relies on the base document having a Data element under its root, where a Parameters
			// element with one child per parameter is appended; the sequence is enumerated again
			// on each call.
			var message = base.CreateXDocument ();
			var paramElements = Parameters.Select (ToXElement);
			message.Root.Element ("Data").Add (new XElement ("Parameters", paramElements));
			return message;
		}

		private static XElement ToXElement (TrackingParameter trackingParameter)
		{
			var element = new XElement ("Parameter");
			element.SetAttributeValue ("Id", trackingParameter.MenuId);
			element.SetAttributeValue ("DisplayName", trackingParameter.DisplayName);
			element.SetAttributeValue ("Value", trackingParameter.Value);
			element.SetAttributeValue ("DisplayValue", trackingParameter.DisplayValue);
			// A null value adds no attribute, so a parameter without a unit gets no Unit
			// attribute.
			element.SetAttributeValue ("Unit", trackingParameter.Unit);
			return element;
		}
	}
}
