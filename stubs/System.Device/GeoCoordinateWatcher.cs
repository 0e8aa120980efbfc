// Stand-in for the .NET Framework location API (System.Device, which Mono doesn't ship). This
// machine has no location sensor, so the watcher starts and never reports a position.
using System;

namespace System.Device.Location
{
	public class GeoCoordinate
	{
		public double Latitude { get; }
		public double Longitude { get; }
		public bool IsUnknown => double.IsNaN (Latitude) || double.IsNaN (Longitude);
	}

	public class GeoPosition<T>
	{
		public T Location { get; }
	}

	public class GeoPositionChangedEventArgs<T> : EventArgs
	{
		public GeoPosition<T> Position { get; }
	}

	public class GeoCoordinateWatcher : IDisposable
	{
		public event EventHandler<GeoPositionChangedEventArgs<GeoCoordinate>> PositionChanged { add { } remove { } }

		public void Start ()
		{
		}

		public void Dispose ()
		{
		}
	}
}
