/*
 * Adds one Parameters element after the base Data entries. It holds one Parameter child per
 * tracking parameter, with id, name, value, display value and unit as attributes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

namespace DRASATOR.DTMLib.Tracking.TelemetryInternal
{
	public class ReadParameterEvent : TelemetryEvent
	{
		public ReadParameterEvent( DateTimeOffset timestamp, Guid deviceSessionId, IEnumerable<IDTMLib.Tracking.TrackingParameter> parameters ) : base( timestamp )
		{
			EventData[ "DeviceSessionId" ] = deviceSessionId;
			Parameters = parameters;
		}

		public override string EventId => "ReadParameter";

		public IEnumerable<IDTMLib.Tracking.TrackingParameter> Parameters { get; internal set; }

		public override XDocument CreateXDocument( )
		{
			XDocument doc = base.CreateXDocument( );
			// Parameters is enumerated here, not at construction, so a lazy sequence is read when
			// the document is built. A null sequence makes Select throw ArgumentNullException.
			IEnumerable<XElement> parameters = Parameters.Select( ToXElement );
			doc.Root.Element( "Data" ).Add( new XElement( "Parameters", parameters ) );

			return doc;
		}

		static XElement ToXElement( IDTMLib.Tracking.TrackingParameter trackingParameter )
		{
			var xElement = new XElement( "Parameter" );
			// SetAttributeValue with a null value leaves the attribute out, so a parameter without
			// a unit gets no Unit attribute.
			xElement.SetAttributeValue( "Id", trackingParameter.MenuId );
			xElement.SetAttributeValue( "DisplayName", trackingParameter.DisplayName );
			xElement.SetAttributeValue( "Value", trackingParameter.Value );
			xElement.SetAttributeValue( "DisplayValue", trackingParameter.DisplayValue );
			xElement.SetAttributeValue( "Unit", trackingParameter.Unit );
			return xElement;
		}
	}
}
