/*
 * Pairs a fixed integer id, set once by the constructor, with a list created at construction; the
 * list can't be replaced, only read and changed through its property.
 */
namespace DRASATOR.DeviceControlsLib.ParameterTabbedView
{
    public class TabDeviceContainer
    {
        private System.Collections.ArrayList mTheFourMainTabs = new System.Collections.ArrayList();
        private int mId = -1;


        public TabDeviceContainer(int tabDeviceContainerId)
        {
            mId = tabDeviceContainerId;
        }

        public int Id
        {
            get { return mId; }
        }

        public System.Collections.ArrayList TheFourMainTabs
        {
            get { return mTheFourMainTabs; }
        }

    }
}
