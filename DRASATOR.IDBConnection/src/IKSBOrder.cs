/*
 * Declares access to one order's data. Positions come back as strings, and each string is the key
 * for that position's details or short text; partner numbers are looked up by a role taken from
 * GetPartnerRoles.
 */
namespace DRASATOR.IDBConnection
{
	public interface IKSBOrder
	{
		string OrderNumber {set;get;}

		//
		//	Order Positions
		//
		DBError GetOrderPositions (ref string[] arrPositions);

		//
		//	Order Positions Details
		//
		DBError GetOrderPositionDetails (string strPosition,ref IKSBOrderPositionDetails OrderPositionDetails);
		DBError GetOrderPositionShortText (string strPosition,ref string strPositionShortText);
		
		//
		//Partner Roles
		//
		DBError GetPartnerRoles(ref string[] strarrPartnerRoles);
		DBError GetPartnerNumber(string strRole, ref string strPartnerRole);
	}
}
