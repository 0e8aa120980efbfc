/*
 * Holds an immutable latitude/longitude pair whose equality compares both coordinates, with
 * Unknown marked by NaN in both.
 */
namespace DRASATOR.DTMLib.Tracking
{
    using System;
    using System.Windows.Forms;

    public struct Geolocation : IEquatable<Geolocation>
    {
        public static readonly Geolocation Unknown = new Geolocation(double.NaN, double.NaN);

        public Geolocation(double latitude, double longitude)
            : this()
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public double Latitude { get; }
        public double Longitude { get; }

        public static bool operator !=(Geolocation left, Geolocation right) => !left.Equals(right);

        public static bool operator ==(Geolocation left, Geolocation right) => left.Equals(right);

        public override string ToString() => this == Unknown ? "Geolocation Unknown" : string.Format("Geolocation: {{Latitude: {0}; Longitude: {1}}}", Latitude, Longitude);

        #region IEquatable<Geolocation>

        /// <summary>
        /// double.Equals treats NaN as equal to NaN, so Unknown equals itself and ToString can
        /// detect it; comparing with == on the doubles would not.
        /// </summary>
        public bool Equals(Geolocation other) => Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);

        #endregion IEquatable<Geolocation>

        #region object

        /// <summary>
        /// A null or a boxed value of another type gives false.
        /// </summary>
        public override bool Equals(object obj) => obj != null && (obj is Geolocation && Equals((Geolocation)obj));

        /// <summary>
        /// Equal values hash alike because double.GetHashCode agrees with double.Equals.
        /// </summary>
        public override int GetHashCode() => Latitude.GetHashCode() * 397 ^ Longitude.GetHashCode();

        #endregion object
    }
}
