namespace Ixmetia.IDTMKit2.Kernel
{
	/// <summary>
	/// Derived types are accessed by reference across remoting boundaries; returning null from the
	/// lifetime service keeps them alive with no lease timeout.
	/// </summary>
	public abstract class MarshalByRefObjectIDTMKit : System.MarshalByRefObject
	{
		public MarshalByRefObjectIDTMKit()
		{
		}

		/// <summary>
		///     Timeout permanent bis zur Nachricht, dass dieses BO zerstört wurde.
		/// </summary>
		/// <returns>Returns null.</returns> 
		public override object InitializeLifetimeService()
		{
			// A null lease means the object stays reachable until its application domain is
			// unloaded.
			return null;
		}
	}
}
