/*
 * Declares how the data objects referenced by dependencies are found, and whether dependency
 * comparison runs offline and online. The three lookups accept download data objects, input
 * parameters or one DependenciesDescriptor, and all return data object descriptors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;
using DRASATOR.BusinessModel.Parameter.States;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.BusinessModel.Parameter
{
    public interface IDependencyManager
    {
        IEnumerable<DataObjectDescriptor> GetDataObjectsReferencedByDependencies(IEnumerable<DataObjectDescriptor> downloadDataObjects);
        IEnumerable<DataObjectDescriptor> GetDataObjectsReferencedByDependencies(IEnumerable<ParameterDescriptor> inputParameters);
        IEnumerable<DataObjectDescriptor> GetDataObjectsReferencedByDependencies(DependenciesDescriptor dependenciesDescriptor);
        /// <summary>
        /// Both flags are read-write, so the offline and online comparisons can be switched
        /// separately.
        /// </summary>
        bool DoCompareDependenciesOffline { get; set; }
        bool DoCompareDependenciesOnline { get; set; }
    }
}
