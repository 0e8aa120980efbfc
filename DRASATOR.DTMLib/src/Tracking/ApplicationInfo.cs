/*
 * Abstract source of the identity values that telemetry events carry: client device id,
 * application name and version, operating system and its version. It also has a helper that SHA-1
 * hashes a string's UTF-8 bytes and returns the digest as Base64.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace DRASATOR.DTMLib.Tracking
{
    public abstract class ApplicationInfo
    {
        protected static string Sha1String(string s)
        {
            return Sha1String(Encoding.UTF8.GetBytes(s));
        }

        protected static string Sha1String(byte[] buffer)
        {
            using (SHA1 sha = SHA1Managed.Create())
            {
                byte[] result = sha.ComputeHash(buffer);
                // A SHA-1 digest is 20 bytes, so the result is always a 28-character Base64 string
                // ending in a single '='.
                return Convert.ToBase64String(result);
            }
        }

        public abstract string ClientDeviceId { get; }
        
        public abstract string ApplicationName { get; }

        public abstract string ApplicationVersion { get; }

        public abstract string OperatingSystem { get; }

        public abstract string OSVersion { get; }
    }
}
