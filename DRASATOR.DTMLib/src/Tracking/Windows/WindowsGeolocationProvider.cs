/*
 * Starts a GeoCoordinateWatcher in the constructor and caches the last position it reports.
 * GetLocationAsync returns that cached value at once without waiting for a fix. Before the first
 * event, it returns the field's default rather than Geolocation.Unknown.
 */
using System;
using System.Device.Location;
using System.Threading.Tasks;

namespace DRASATOR.DTMLib.Tracking.Windows
{
	public class WindowsGeolocationProvider : IGeolocationProvider, IDisposable
	{
		GeoCoordinateWatcher mGeoCoordinateWatcher;
		Geolocation mGeoLocation;

		public WindowsGeolocationProvider( )
		{
			mGeoCoordinateWatcher = new GeoCoordinateWatcher( );
			mGeoCoordinateWatcher.PositionChanged += OnPositionChanged;
			mGeoCoordinateWatcher.Start( );
		}

		public void Dispose( )
		{
			mGeoCoordinateWatcher.Dispose( );
		}

		public Task<Geolocation> GetLocationAsync( )
		{
			return Task.FromResult( mGeoLocation );
		}

		void OnPositionChanged( object sender, GeoPositionChangedEventArgs<GeoCoordinate> e )
		{
			GeoCoordinate location = e.Position.Location;
			// An unknown reading replaces any earlier fix, so callers get Unknown rather than a
			// stale position.
			if( location.IsUnknown ) {
				mGeoLocation = Geolocation.Unknown;
				return;
			}

			mGeoLocation = new Geolocation( location.Latitude, location.Longitude );
		}
	}
}
