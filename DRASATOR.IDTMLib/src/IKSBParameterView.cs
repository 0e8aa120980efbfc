/*
 * Single-method interface for selecting a group index within a device container.
 */
namespace DRASATOR.IDTMLib
{
	public interface IKSBParameterView
	{
		void SelectGroup( int selectedDeviceContainerId, int selectedGroupIndex );
	}
}
