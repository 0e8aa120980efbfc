using System;


namespace Ixmetia.DTMKit.Engine
{
	/// <summary>
	/// Exception raised by the DTM engine.
	/// </summary>
	public class EngineException : System.Exception
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="EngineException"/> class.
		/// </summary>
		public EngineException()
		{
		}
	}
}
