using System;
using System.Security.Cryptography;
using System.Text;

namespace DRASATOR.BusinessModel.Tracking
{
    /// <summary>
    /// Basic application information for the cloud telemetry.
    /// </summary>
    public abstract class ApplicationInfo
    {
        /// <summary>
        /// Gets the hashed ID of the client device.
        /// </summary>
        public abstract string ClientDeviceId { get; }

        /// <summary>
        /// Gets the application name.
        /// </summary>
        public abstract string ApplicationName { get; }

        /// <summary>
        /// Gets the application version.
        /// </summary>
        public abstract string ApplicationVersion { get; }

        /// <summary>
        /// Gets the operating system. This might be a generic OS name.
        /// </summary>
        public abstract string OperatingSystem { get; }

        /// <summary>
        /// Gets the OS version.
        /// </summary>
        public abstract string OSVersion { get; }


        /// <summary>
        /// Computes the SHA-1 hash of a string and converts it to base64.
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        protected static string Sha1String(string s)
        {
            // Get UTF-8 byte array
            var utf8 = Encoding.UTF8;
            // UTF-8 fixes the byte form so the same string always yields the same hash on every
            // machine.
            var byteArray = utf8.GetBytes(s);
            return Sha1String(byteArray);
        }

        /// <summary>
        /// Computes the SHA-1 hash from a byte array and converts it to base64
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        protected static string Sha1String(byte[] buffer)
        {
            // The 20-byte SHA-1 digest always encodes to a 28-character Base64 string, whatever
            // the input length.
            using (var sha1 = SHA1.Create())
            {
                // Convert Byte-Array to Base64.
                var hash = sha1.ComputeHash(buffer);

                // Base64 rather than hex keeps the identifier shorter; the output may contain '+',
                // '/' and '='.
                return Convert.ToBase64String(hash);
            }
        }
    }
}
