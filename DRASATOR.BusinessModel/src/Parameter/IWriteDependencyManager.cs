/*
 * Extends IDependencyManager with enable checks for menus and data objects, a write-level check
 * for menus and an EnabledChanged event. FunctionDialogViewModel gates function execution on
 * IsEnabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRASATOR.BusinessModel.Parameter.States;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.Dependency;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using Ixmetia.DTMKit.Engine;
using Ixmetia.DTMKit.FDT;

namespace DRASATOR.BusinessModel.Parameter
{
    public interface IWriteDependencyManager : IDependencyManager
    {
        bool IsEnabled(MenuDescriptor menuDescriptor);
        bool IsEnabled(DataObjectDescriptor dataObjectDescriptor);
        bool IsWriteLevelFulfilled(MenuDescriptor menuDescriptor);
        event EventHandler EnabledChanged;
    }
}
