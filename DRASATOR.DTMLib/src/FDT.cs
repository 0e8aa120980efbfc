/*
 * Supplies the DRASATOR service protocol's name and builds its bus category from the high-level
 * protocol GUID.
 */
using Ixmetia.DTMKit.FDT;
using DRASATOR.IDTMLib.Protocols;

namespace DRASATOR.DTMLib
{
	public class FDT
	{
		public static readonly string DrasatorServiceProtocolName = "DRASATOR Serviceprotocol";
		public static BusCategory BusCategory(bool required)
		{
			return new BusCategory(ProtocolGuids.HighLeveGuid, required, DrasatorServiceProtocolName);
		}
	}
}
