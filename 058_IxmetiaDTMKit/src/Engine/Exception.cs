using System;


namespace Ixmetia.DTMKit.Engine
{
	/// <summary>
	/// Exception raised by the DTM engine.
	/// </summary>
	public class Exception : System.Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Exception"/> class.
		/// </summary>
		public Exception()
		{
		}
	}
}
