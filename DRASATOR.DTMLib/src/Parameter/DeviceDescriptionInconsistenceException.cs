/*
 * Exception type the description manager throws when a device description file fails its
 * consistency check.
 */
using System;

namespace DRASATOR.DTMLib.Parameter
{
	public class DeviceDescriptionInconsistenceException : Exception
	{
		public DeviceDescriptionInconsistenceException (string message): base(message)
		{
		}


	}
}
