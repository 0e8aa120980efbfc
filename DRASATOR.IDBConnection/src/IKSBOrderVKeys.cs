namespace DRASATOR.IDBConnection
{
	/// <summary>
	/// Summary description for IKSBOrderVKeys.
	/// </summary>
	public interface IKSBOrderVKeys
	{
		/// <summary>
		/// Returns every variant key with its factor for the given position.
		/// </summary>
		DBError GetOrderVKeys(string Position, out OrderVKey[] OrderVKeys);
	}
}
