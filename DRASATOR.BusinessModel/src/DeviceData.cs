/*
 * Pairs a device description item with the device instance it belongs to. DeviceDataObject wraps a
 * data object descriptor as a remoting object. DeviceParameter wraps a parameter descriptor and
 * defines value equality, so equal pairs match in hashed collections.
 */
using System.Collections.Generic;
using DRASATOR.DeviceDescription;
using Ixmetia.Common.Remoting;

namespace DRASATOR.BusinessModel
{
    public class DeviceDataObject : RemotingObject
    {
        public DeviceDataObject(DataObjectDescriptor dataObjectDescriptor, DeviceInstance deviceInstance)
        {
            DataObjectDescriptor = dataObjectDescriptor;
            DeviceInstance = deviceInstance;
        }

        public DataObjectDescriptor DataObjectDescriptor { get; private set; }
        public DeviceInstance DeviceInstance { get; private set; }
    }

    public class DeviceParameter
    {
        public DeviceParameter(ParameterDescriptor parameterDescriptor, DeviceInstance deviceInstance)
        {
            ParameterDescriptor = parameterDescriptor;
            DeviceInstance = deviceInstance;
        }

        public ParameterDescriptor ParameterDescriptor { get; private set; }
        public DeviceInstance DeviceInstance { get; private set; }

        /// <summary>
        /// Two parameters are equal when both the descriptor and the instance compare equal with
        /// ==, so distinct wrapper objects for the same pair count as one.
        /// </summary>
        public override bool Equals(object deviceParameter)
        {
            if (deviceParameter == null)
            {
                return false;
            }

            if (ParameterDescriptor == ((DeviceParameter) deviceParameter).ParameterDescriptor &&
                DeviceInstance == ((DeviceParameter) deviceParameter).DeviceInstance)
            {
                return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Combines both property hashes with fixed multipliers; unchecked lets the
                // multiplication wrap instead of throwing on overflow.
                return (-796326167 * -1521134295 + EqualityComparer<ParameterDescriptor>.Default.GetHashCode(ParameterDescriptor)) * -1521134295 + EqualityComparer<DeviceInstance>.Default.GetHashCode(DeviceInstance);
            }
        }
    }
}
