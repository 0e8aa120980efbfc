/*
 * Holds one detected device and the user's choice for it among three mutually exclusive options:
 * map it to a projected device, use the default data set, or ignore it. Assigning a projected
 * device, or switching either flag on, clears the other two options. Switching a flag off changes
 * nothing else, so no option may be chosen afterwards.
 */
namespace DRASATOR.BusinessModel.ViewModels
{
    public class DeviceInstanceMappingItemViewModel
    {
        private bool mIsIgnoreDeviceSelected;
        private DeviceInstance mProjectedDeviceInstance;
        private bool mIsDefaultDataSetSelected;

        public DeviceInstanceMappingItemViewModel(DeviceInstance detectedDeviceInstance, DeviceInstance projectedDeviceInstance = null)
        {
            this.DetectedDeviceInstance = detectedDeviceInstance;
            // The property setter runs here, so a null projection first selects ignore; a directly
            // connected device then overrides that with the default data set.
            ProjectedDeviceInstance = projectedDeviceInstance;

            if (detectedDeviceInstance.IsDirectlyConnected)
            {
                this.mIsDefaultDataSetSelected = true;
                this.mIsIgnoreDeviceSelected = false;
            }
        }

        public DeviceInstance DetectedDeviceInstance { get; private set; }

        public DeviceInstance ProjectedDeviceInstance
        {
            get
            {
                return this.mProjectedDeviceInstance;
            }
            set
            {
                this.mProjectedDeviceInstance = value;
                // A null projection counts as ignoring the device, e.g. passing null sets ignore
                // to true and default to false.
                if (this.mProjectedDeviceInstance == null)
                {
                    this.mIsIgnoreDeviceSelected = true;
                    this.mIsDefaultDataSetSelected = false;
                }
                else
                {
                    // A real projection is itself the choice, so both flags are cleared.
                    this.mIsDefaultDataSetSelected = false;
                    this.mIsIgnoreDeviceSelected = false;
                }
            }
        }

        public bool IsDefaultDataSetSelected
        {
            get
            {
                return mIsDefaultDataSetSelected;
            }
            set
            {
                this.mIsDefaultDataSetSelected = value;

                if (this.mIsDefaultDataSetSelected)
                {
                    // Writes the field rather than the property, because the property setter would
                    // turn ignore back on when given null.
                    this.mProjectedDeviceInstance = null;
                    this.mIsIgnoreDeviceSelected = false;
                }
            }
        }

        public bool IsIgnoreDeviceSelected
        {
            get
            {
                return mIsIgnoreDeviceSelected;
            }
            set
            {
                this.mIsIgnoreDeviceSelected = value;

                if (this.mIsIgnoreDeviceSelected)
                {
                    // Field writes again, so the projection setter's own flag logic is bypassed.
                    this.mProjectedDeviceInstance = null;
                    this.mIsDefaultDataSetSelected = false;
                }
            }
        }
    }
}
