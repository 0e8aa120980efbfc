namespace DRASATOR.BusinessModel.Parameter
{
    using System.Collections.Generic;

    using DRASATOR.DeviceDescription;

    using Ixmetia.DTMKit;

    /// <summary>Extension methods for IParameterManager.</summary>
    public static class ParameterManagerExtensions
    {
        /// <summary>Retrieves all up and download-able parameters with their values.</summary>
        /// <param name="parameterManager">The parameter manager.</param>
        /// <param name="deviceInstance">The device instance.</param>
        /// <returns>A dictionary with all parameters and their values.</returns>
        public static IReadOnlyDictionary<ParameterDescriptor, object> GetParametersWithValuesFromGlobalInstanceDataSet(this IParameterManager parameterManager, DeviceInstance deviceInstance)
        {
            // Only data objects that can be uploaded or downloaded are listed, so values that are
            // never transferred to or from the device are left out of the result.
            var up = ParameterManager.GetUpDownloadableDataObjects(parameterManager.DataObjects);
            var parameterDescriptors = parameterManager.GetParameterDescriptors(up);
            var data = parameterManager.GlobalInstanceDataSet.GetDeviceDataSet(deviceInstance);

            var parameterData = new Dictionary<ParameterDescriptor, object>();
            foreach (var parameterDescriptor in parameterDescriptors)
            {
                // Values are read through the device's view, so they belong to this device
                // instance and are not shared between devices.
                var value = data.GetValue(parameterDescriptor.DataObject);
                // Indexer assignment keeps the last value if two descriptors are equal, where Add
                // would throw.
                parameterData[parameterDescriptor] = value;
            }

            return parameterData;
        }
    }
}
