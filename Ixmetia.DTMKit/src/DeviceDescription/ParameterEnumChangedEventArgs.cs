/*
 * Defines a serializable event argument type that carries no data.
 */
using System;

namespace Ixmetia.DTMKit.DeviceDescription
{
	[Serializable]
	public class ParameterEnumChangedEventArgs
	{
	    public ParameterEnumChangedEventArgs()
		{

		}
	}

}
