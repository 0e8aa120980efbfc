/*
 * Holds an immutable latitude and longitude pair with value equality, and uses NaN coordinates to
 * mark an unknown position.
 */
using System;

namespace DRASATOR.BusinessModel.Tracking
{
    public struct Geolocation : IEquatable<Geolocation>
    {
        /// <summary>
        /// NaN works as a marker because Double.Equals treats NaN as equal to NaN, unlike ==, so
        /// Unknown == Unknown is true, and ToString relies on that.
        /// </summary>
        public static readonly Geolocation Unknown = new Geolocation(Double.NaN, Double.NaN);

        public Geolocation(Double latitude, Double longitude) : this()
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        public Double Latitude { get; }

        public Double Longitude { get; }

        public static bool operator !=(Geolocation left, Geolocation right)
        {
            return !left.Equals(right);
        }

        public static bool operator ==(Geolocation left, Geolocation right)
        {
            return left.Equals(right);
        }

        public override string ToString()
        {
            return this == Unknown
                ? "Geolocation Unknown"
                : $"Geolocation: {{Latitude: {Latitude}; Longitude: {Longitude}}}";
        }

        public bool Equals(Geolocation other)
        {
            return Latitude.Equals(other.Latitude) && Longitude.Equals(other.Longitude);
        }

        public override bool Equals(object obj)
        {
            return !(obj is null) && (obj is Geolocation geolocation && Equals(geolocation));
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Unchecked lets the multiply by 397 wrap on overflow instead of throwing.
                return (Latitude.GetHashCode() * 397) ^ Longitude.GetHashCode();
            }
        }
    }
}
