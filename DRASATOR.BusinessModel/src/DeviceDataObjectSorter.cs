/*
 * Orders device data objects so that, for each device instance, the data objects a parameter's
 * write depends on come before it. Objects are grouped by instance. Each group's descriptors are
 * ordered through the parameter manager's descriptors and their write dependencies, and the
 * ordered descriptors are mapped back to the original wrappers. Dependencies are followed only
 * when they are among the group's own data objects.
 */
using System.Collections.Generic;
using System.Linq;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.Dependency;
using Ixmetia.Common.ExtensionMethods;

namespace DRASATOR.BusinessModel
{
    public class DeviceDataObjectSorter
    {
        private readonly IParameterManager mParameterManager;

        public DeviceDataObjectSorter(IParameterManager parameterManager)
        {
            mParameterManager = parameterManager;
        }

        public IEnumerable<DeviceDataObject> GetSortedDeviceDataObjects(IList<DeviceDataObject> unsortedDeviceDataObjects)
        {
            var sortedDeviceDataObjects = new List<DeviceDataObject>();

            // Iterate over the parameters of each instance separately (otherwise duplicate objects may appear)
            foreach (var deviceInstance in unsortedDeviceDataObjects.Select(x => x.DeviceInstance).DistinctBy(x => x.SerialNumber))
            {
                // Matches by reference, so only wrappers holding this exact instance object join
                // the group.
                var deviceObjectsForThisDeviceInstance = unsortedDeviceDataObjects.Where(x => x.DeviceInstance == deviceInstance).ToList();
                var dataObjectsForThisDeviceInstance = deviceObjectsForThisDeviceInstance.Select(x => x.DataObjectDescriptor).ToList();

                foreach (var sortedDataObject in GetSortedDataObjects(dataObjectsForThisDeviceInstance))
                {
                    // Maps each sorted descriptor back to the first wrapper carrying it; groups
                    // are appended one after another in first-seen order.
                    sortedDeviceDataObjects.Add(deviceObjectsForThisDeviceInstance.First(x => x.DataObjectDescriptor == sortedDataObject));
                }
            }

            return sortedDeviceDataObjects;
        }

        /// <summary>
        /// Builds the write order: a data object enters the result only through a parameter
        /// descriptor the manager returns, and each one is placed once.
        /// </summary>
        private IEnumerable<DataObjectDescriptor> GetSortedDataObjects(IList<DataObjectDescriptor> unsortedDataObjects)
        {
            var dataObjectsToWrite = new List<DataObjectDescriptor>();

            foreach (var parameter in mParameterManager.GetParameterDescriptors(unsortedDataObjects).ToList())
            {
                if (!dataObjectsToWrite.Contains(parameter.DataObject))
                {
                    var relevantDataObjects = new List<DataObjectDescriptor>() { parameter.DataObject };
                    relevantDataObjects.AddRange(GetDependentDataObjects(parameter.WriteDependenciesDescriptor, unsortedDataObjects));
                    // Reversing puts the deepest dependencies first and the parameter's own data
                    // object last; for example, A depending on B and B on C gives [A, B, C],
                    // reversed to [C, B, A].
                    relevantDataObjects.Reverse();

                    foreach (var dataObject in relevantDataObjects)
                    {
                        // Objects already placed by an earlier parameter keep their earlier
                        // position.
                        AddDataObject(dataObjectsToWrite, dataObject);
                    }
                }
            }
         
            return dataObjectsToWrite;
        }

        /// <summary>
        /// Collects, depth first, every data object named by the write dependencies that is in
        /// originalDataObjects, then recurses through the parameters of each such object to add
        /// their dependencies after it.
        /// </summary>
        private IEnumerable<DataObjectDescriptor> GetDependentDataObjects(DependenciesDescriptor dependenciesDescriptor, IList<DataObjectDescriptor> originalDataObjects)
        {
            var dependentDataObjects = new List<DataObjectDescriptor>();

            foreach (var dependency in dependenciesDescriptor.Dependencies)
            {
                foreach (var dependencyCondition in dependency.Conditions)
                {
                    if (dependencyCondition.DependentOnDataObject != null && originalDataObjects.Contains(dependencyCondition.DependentOnDataObject))
                    {
                        AddDataObject(dependentDataObjects, dependencyCondition.DependentOnDataObject);
                        var recursiveDependencies = mParameterManager.GetParameterDescriptors(new List<DataObjectDescriptor>{ dependencyCondition.DependentOnDataObject });

                        foreach (var recursiveDependency in recursiveDependencies)
                        {
                            foreach (var recursiveDataObject in GetDependentDataObjects(recursiveDependency.WriteDependenciesDescriptor, originalDataObjects))
                            {
                                AddDataObject(dependentDataObjects, recursiveDataObject);
                            }
                        }
                    }
                }
            }

            return dependentDataObjects;
        }
        
        /// <summary>
        /// Appends only when absent, keeping first-occurrence order; Contains makes each call
        /// linear in the collection size.
        /// </summary>
        private static void AddDataObject(ICollection<DataObjectDescriptor> dataObjects, DataObjectDescriptor dataObject)
        {
            if (dataObjects.Contains(dataObject) == false)
            {
                dataObjects.Add(dataObject);
            }
        }
    }
}
