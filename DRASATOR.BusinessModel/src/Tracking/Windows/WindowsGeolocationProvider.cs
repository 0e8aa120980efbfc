using System;
using System.Device.Location;
using System.Threading.Tasks;

namespace DRASATOR.BusinessModel.Tracking.Windows
{
	/// <summary>
	/// Caches the most recent position pushed by the watcher so reads never block.
	/// </summary>
	public class WindowsGeolocationProvider : IGeolocationProvider, IDisposable
	{
		public WindowsGeolocationProvider ()
		{
			mGeoCoordinateWatcher = new GeoCoordinateWatcher ();
			mGeoCoordinateWatcher.PositionChanged += OnPositionChanged;
			mGeoCoordinateWatcher.Start ();
		}

		public void Dispose () => mGeoCoordinateWatcher.Dispose ();

		public Task<Geolocation> GetLocationAsync ()
		{
			// The events are fired on different threads - do not call GetPosition() here, as
			// this may potentially result in a deadlock.
			return Task.FromResult (mGeoLocation);
		}

		private void OnPositionChanged (object sender, GeoPositionChangedEventArgs<GeoCoordinate> e)
		{
			var geoCoord = e.Position.Location;
			// An unknown position replaces any earlier coordinates rather than keeping them.
			if (geoCoord.IsUnknown)
				mGeoLocation = Geolocation.Unknown;
			else
				mGeoLocation = new Geolocation (geoCoord.Latitude, geoCoord.Longitude);
		}

		private GeoCoordinateWatcher mGeoCoordinateWatcher;
		private Geolocation mGeoLocation;
	}
}
