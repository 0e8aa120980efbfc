/*
 * Extends IKSBDB2 with a call that fetches the current order as an IKSBOrder.
 */
namespace DRASATOR.IDBConnection
{
	public interface IKSBDB3: IKSBDB2
	{
		DBError GetCurrentIOrder(ref IKSBOrder Order);
	}
}
