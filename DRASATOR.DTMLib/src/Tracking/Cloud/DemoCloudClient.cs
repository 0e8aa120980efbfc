/*
 * Logs each telemetry document after a fixed 500 ms delay instead of sending it anywhere. The line
 * holds the event id and each Data child as "name = value", joined with "; ".
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.DTMLib.Tracking.Cloud
{
	public class DemoCloudClient : ICloudClient
	{
		readonly Dictionary<string, DateTimeOffset> mExecutionDateByTan = new Dictionary<string, DateTimeOffset>( );
		readonly ILogging mLog;

		public DemoCloudClient( ILogging log )
		{
			mLog = log;
		}

		public async Task TrackTelemetryAsync( XDocument telemetryXml )
		{
			await Task.Delay( TimeSpan.FromMilliseconds( 500 ) );

			string eventId = (string) telemetryXml.Root.Element( "EventId" );
			// Only direct children of Data are listed. An element holding only attributed
			// children, like ReadParameterEvent's Parameters, has no text, so it prints as
			// "Parameters = ".
			string dataText = string.Join( "; ", telemetryXml.Root.Element( "Data" )
				.Elements( )
				.Select( x => $"{x.Name} = {x.Value}" )
			);

			mLog.LogInfo( $"DemoCloudClient: {eventId}: {dataText}{Environment.NewLine}" );
		}
	}
}
