/*
 * Base class for telemetry events. Subclasses store their fields in one name-keyed dictionary,
 * either through property accessors that use CallerMemberName or by writing EventData directly.
 * CreateXDocument wraps EventId, the round-trip ("o") timestamp and every non-null entry into a
 * Telemetry/Data XML document.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

namespace DRASATOR.BusinessModel.Tracking.TelemetryInternal
{
	public abstract class TelemetryEvent
	{
		readonly Dictionary<string,object> mEventData = new Dictionary<string, object>( );

		protected TelemetryEvent( DateTimeOffset timestamp )
		{
			Timestamp = timestamp;
		}

		public abstract string EventId { get; }

		public DateTimeOffset Timestamp { get; }

		public virtual XDocument CreateXDocument( )
		{
			XDeclaration declaration = new XDeclaration( "1.0", "utf-8", "yes" );
			return new XDocument( declaration, new XElement( "Telemetry",
				new XElement( "EventId", EventId ),
				new XElement( "Timestamp", Timestamp.ToString( "o" ) ),
				new XElement( "Data", CreateEventDataElements( ) ) )
			);
		}

		protected IDictionary<string, object> EventData => mEventData;

		/// <summary>
		/// Keys on the calling property's name. A property that was never set returns default(T),
		/// so an unset Guid reads as Guid.Empty. A stored value of another type makes the cast
		/// throw InvalidCastException.
		/// </summary>
		protected T GetEventData<T>( [CallerMemberName] string callerMemberName = null )
		{
			object value;
			if( mEventData.TryGetValue( callerMemberName, out value ) ) {
				return (T) value;
			}
			return default(T);
		}

		protected void SetEventData( object value, [CallerMemberName] string callerMemberName = null )
		{
			mEventData[ callerMemberName ] = value;
		}

		XElement[] CreateEventDataElements( )
		{
			// Null values are skipped, so an entry set to null, such as a missing unit, produces
			// no element at all.
			return mEventData
				.Where( kvp => kvp.Value != null )
				.Select( kvp => new XElement( kvp.Key, kvp.Value ))
				.ToArray( );
		}
	}
}
