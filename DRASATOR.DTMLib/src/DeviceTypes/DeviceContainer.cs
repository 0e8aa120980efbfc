/*
 * Groups sub devices into one device for the user. Sub devices are added one at a time or replaced
 * as a whole, and can be looked up by module, device, HMI or fieldbus type. Their parameter views
 * are fetched from the kernel's parameter manager and merged. Id and Name are worked out again on
 * each read, from the container's place in the kernel's list and from the sub devices' displayed
 * names.
 */
using System.Collections.Generic;
using System.Linq;
using DRASATOR.DTMLib.Engine;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using Ixmetia.DTMKit.DeviceDescription;
using ParameterView = Ixmetia.DTMKit.DeviceDescription.ParameterView;

namespace DRASATOR.DTMLib.DeviceTypes
{
    /// <summary>
    /// The sub devices that make one device for the user (e.g. a pump, its HMI and its fieldbus
    /// module), shown under one name with one combined parameter view.
    /// </summary>
    public class DeviceContainer
    {
        protected Kernel mKernel;
        protected List<DRASATORSubDevice> mContainedSubDevices = new List<DRASATORSubDevice>();
        protected DRASATORSubDevice mPumpSubDevice;
        protected DRASATORSubDevice mHMISubDevice;
        protected DRASATORSubDevice mFieldbusSubDevice;

        public DeviceContainer(Kernel kernel)
        {
            mKernel = kernel;
        }

        public List<DRASATORSubDevice> ContainedSubDevices => mContainedSubDevices;

        public int Id => GetId();

        public string Name => GetName();

        /// <summary>One-based position of this container in the kernel's list.</summary>
        protected virtual int GetId()
        {
            // IndexOf gives -1 when the kernel doesn't list this container, so the id is then 0;
            // the first listed container has id 1.
            return mKernel.DeviceContainers.IndexOf(this) + 1;
        }

        protected virtual string GetName()
        {
            // Names are joined in insertion order: sub devices named A and B give "A + B", and an
            // empty container gives an empty string.
            return string.Join(" + ", mContainedSubDevices.Select(subDevice => subDevice.DisplayedName));
        }

        public void AddSubDevice(DRASATORSubDevice subDevice)
        {
            mContainedSubDevices.Add(subDevice);
            // A second sub device of the same module type replaces the typed field but stays in
            // the list, and GetSubDeviceByModuleType, which searches the list, still returns the
            // first. Other module types go only into the list.
            switch (subDevice.ModuleType)
            {
                case ModuleType.Drive: mPumpSubDevice = subDevice; break;
                case ModuleType.HMI: mHMISubDevice = subDevice; break;
                case ModuleType.Fieldbus: mFieldbusSubDevice = subDevice; break;
            }
        }

        public void ApplySubDevicesToDeviceContainer(List<DRASATORSubDevice> subDevices)
        {
            // The list and all three typed fields are reset first so nothing from the earlier set
            // survives. The given list is copied element by element and not kept.
            mContainedSubDevices.Clear();
            mPumpSubDevice = mHMISubDevice = mFieldbusSubDevice = null;
            subDevices.ForEach(AddSubDevice);
        }

        public bool ContainsModuleType(ModuleType moduleType) => GetSubDeviceByModuleType(moduleType) != null;

        /// <summary>
        /// Only HMI sub devices are checked for their HmiType, so no other module ever matches.
        /// </summary>
        public bool ContainsHmiType(HMIType hmiType) => mContainedSubDevices.Any(subDevice => subDevice.ModuleType == ModuleType.HMI && subDevice.HmiType == hmiType);

        public bool ContainsFieldbusModuleType(FieldbusModuleType fieldbusModuleType) => mContainedSubDevices.Any(subDevice => subDevice.ModuleType == ModuleType.Fieldbus && subDevice.FieldbusModuleType == fieldbusModuleType);

        public DRASATORSubDevice GetSubDeviceByModuleType(ModuleType moduleType) => mContainedSubDevices.FirstOrDefault(subDevice => subDevice.ModuleType == moduleType);

        public DRASATORSubDevice GetSubDeviceByDeviceType(DeviceTypesId deviceType) => mContainedSubDevices.FirstOrDefault(subDevice => subDevice.DeviceTypesId == deviceType);

        public DRASATORSubDevice GetSubDeviceBySubDeviceIndex(int subDeviceIndex) => mContainedSubDevices.FirstOrDefault(subDevice => subDevice.NSubDev == subDeviceIndex);

        /// <summary>The parameter views of the contained sub devices, keyed by type name.</summary>
        public ParameterViews ViewsOnSubDevices
        {
            get
            {
                // Requires the kernel's parameters to be DRASATOR.DTMLib.Parameters. A new
                // ParameterViews is built on every read, with each sub device's view looked up by
                // its type name.
                var manager = ((DRASATOR.DTMLib.Parameters)mKernel.Parameters).DRASATORManager;
                var views = new ParameterViews();
                foreach (var subDevice in mContainedSubDevices)
                {
                    views.Add(subDevice.TypeName, manager.Views[subDevice.TypeName]);
                }
                return views;
            }
        }

        /// <summary>The parameter views of the contained sub devices merged into one.</summary>
        public ParameterView CombinedViewOnSubDevices => new ParameterCombineViewFunction(mKernel.BO).CombineViews(ViewsOnSubDevices)[0];
    }
}
