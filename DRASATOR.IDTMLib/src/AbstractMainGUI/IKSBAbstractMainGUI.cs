/*
 * Single-method interface for making the device container with the given id the active one.
 */
namespace DRASATOR.IDTMLib.AbstractMainGUI
{
    public interface IKSBAbstractMainGUI
    {
        void SelectActiveDeviceContainer( int selectedDeviceContainerId );
    }
}
