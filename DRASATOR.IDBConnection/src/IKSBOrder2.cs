/*
 * Declares position access for an order: the current position's details, and position information
 * either for one named position or for every position as an array.
 */
using DRASATOR.IDBConnection;
namespace DRASATOR.IDBConnection
{
	/// <summary>
	/// Summary description for IKSBOrder2.
	/// </summary>
	public interface IKSBOrder2
	{
		DBError GetCurrentPosition(ref IKSBOrderPositionDetails iCurrentPosition);
		DBError GetPositionInformation(string Position,out IKSBPositionInformation Info);
		DBError GetPositionInformation(out IKSBPositionInformation[] PositionInfos);
	}
}
