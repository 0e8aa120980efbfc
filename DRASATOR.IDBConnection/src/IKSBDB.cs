/*
 * Declares the basic database contract: connect with a connection string, fetch an order by
 * number, set account credentials, and retrieve the last exception when a call fails.
 */
namespace DRASATOR.IDBConnection
{
	public interface IKSBDB
	{
		DBError Connect(string strConnection);
		DBError Disconnect();

		DBError GetOrder(string strOrderNumber,ref IKSBOrder Order);
		DBError GetLastException(ref string strMessage, ref string strStacktrace);

		DBError SetAccount(string strDestination, string strUserName, string strPassword);
		DBError GetConnectionString(ref string str);
	}
}
