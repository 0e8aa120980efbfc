/*
 * Declares one order position's details. Attribute names are read by index, counted by
 * NumberOfAttributes, and a name plus an instance number yields the attribute's value string.
 */
using System;

namespace DRASATOR.IDBConnection
{
	public interface IKSBOrderPositionDetails
	{
		string OrderNumber {set;get;}
		string OrderPosition {set;get;}
		string PositionIndex {set;get;}
		string OrderPositionShortText {set;get;}
		int NumberOfAttributes ( );
		DBError GetAttributeName (int Index, ref string strAttribute);
		string GetDeviceType (string strOrderPosition);
		DBError GetAttributeValue (string strAttribute,int Instance, ref string strValue);
	}
	
}
