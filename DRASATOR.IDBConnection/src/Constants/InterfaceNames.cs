/*
 * Holds the fully qualified names of the connection interfaces as string constants. Each value is
 * the DRASATOR.IDBConnection namespace followed by the interface name, and the class has nothing
 * but these constants and an empty constructor.
 */
namespace DRASATOR.IDBConnection.Constants
{
	/// <summary>
	/// Summary description for InterfaceNames.
	/// </summary>
	public class InterfaceNames
	{
		public const string IKSBDB					= "DRASATOR.IDBConnection.IKSBDB";
		public const string IKSBDB2					= "DRASATOR.IDBConnection.IKSBDB2";
		public const string IKSBOrder				= "DRASATOR.IDBConnection.IKSBOrder";
		public const string IKSBOrderPositionDetails= "DRASATOR.IDBConnection.IKSBOrderPositionDetails";
		public const string IKSBOrderInput			= "DRASATOR.IDBConnection.IKSBOrderInput";
		public const string IKSBOrderInputParam		= "DRASATOR.IDBConnection.IKSBOrderInputParam";

		public InterfaceNames()
		{
		}
	}
}
