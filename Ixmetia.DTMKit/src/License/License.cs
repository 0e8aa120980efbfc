/*
 * Holds the kit's customer identifier and license number as compile-time constants.
 */
using Ixmetia.DTMKit.License;

namespace Ixmetia.DTMKit.License
{
	class License
	{
		public const string CustomerId	   = "DRASATOR1";
		public const string LicenseNumber  = "LICENSE_NUMBER_PLACEHOLDER";
	}
}
