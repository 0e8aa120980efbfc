/*
 * Declares a read-only summary of one order position, with every field, including the dates,
 * exposed as a string.
 */
namespace DRASATOR.IDBConnection
{
	/// <summary>
	/// Summary description for IKSBPositionInformation.
	/// </summary>
	public interface IKSBPositionInformation
	{
		string OrderNumber {get;}
		string PositionNumber {get;}
		string Material {get;}
		string MaterialGroup {get;}
		string ShortText {get;}
		string CreateDate {get;}
		string CreatedBy {get;}
		string Plant {get;}
		string ShipFrom {get;}
		string ShipDate {get;}
	}
}
