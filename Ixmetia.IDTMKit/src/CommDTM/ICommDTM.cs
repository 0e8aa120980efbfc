/*
 * ICommDTM returns an ICommDTMInfo for a bus ID and channel number, and ICommDTMInfo2 adds a
 * ParameterSet.
 */
namespace Ixmetia.IDTMKit.CommDTM {
	public interface ICommDTM {
		ICommDTMInfo GetInfo(int busId, int channelNr);
	}

	public interface ICommDTMInfo {
		int ID { get; }
		string ProductID { get; }
		string VariantCode { get; }
		string FirmwareVersion { get; }
	}

	public interface ICommDTMInfo2 : ICommDTMInfo
	{
		string ParameterSet { get; }
	}
}
