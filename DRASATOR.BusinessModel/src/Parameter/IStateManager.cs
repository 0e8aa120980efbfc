/*
 * Gives per-device access to UI state: the root group states, the visibility and write-dependency
 * managers, and state lookups for a menu, a function stage or a single enumeration item.
 * FunctionDialogViewModel reaches it through IParameterManager.StateManagerByDeviceInstance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ixmetia.Common;
using Ixmetia.Common.Localization;
using Ixmetia.Common.Remoting;
using Ixmetia.DTMKit.Engine;
using DRASATOR.BusinessModel.Parameter.States;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;

namespace DRASATOR.BusinessModel.Parameter
{
    public interface IStateManager
    {
        List<GroupState> RootGroupStates { get; }
        IVisibilityManager VisibilityManager { get; }
        IWriteDependencyManager WriteDependencyManager { get; }
        State GetState(MenuDescriptor menuDescriptor);
        FunctionStageState GetFunctionStageState(FunctionStageDescriptor functionStageDescriptor);
        /// <summary>
        /// An enumeration item is picked by the enum parameter plus the item's ordinal reference
        /// string.
        /// </summary>
        EnumerationItemState GetEnumerationItemState(EnumParameterDescriptor enumParameterDescriptor, string enumerationItemOrdinalRef);
    }
}
