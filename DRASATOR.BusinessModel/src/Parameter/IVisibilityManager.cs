/*
 * Extends IDependencyManager with visibility queries for menus, function stages, data objects and
 * single enumeration items, and a read-level check for menus. Listeners can subscribe to
 * VisibleChanging and VisibleChanged.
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
    public interface IVisibilityManager : IDependencyManager
    {
        bool IsReadLevelFulfilled(MenuDescriptor menuDescriptor);
        bool IsVisible(MenuDescriptor menuDescriptor);
        bool IsVisible(FunctionStageDescriptor functionStageDescriptor);
        bool IsVisible(DataObjectDescriptor dataObjectDescriptor);
        /// <summary>
        /// The item is addressed by its ordinal reference string within the given enum parameter.
        /// </summary>
        bool IsVisible(EnumParameterDescriptor enumParameterDescriptor, string enumerationItemOrdinalRef);
        event EventHandler VisibleChanging;
        event EventHandler VisibleChanged;
    }
}
