using System;
using System.Collections.Generic;

namespace DRASATOR.BusinessModel.ViewModels.ParameterViewModels
{
    /// <summary>A view model offering a choice of enumeration items (enum and bool parameters).</summary>
    public interface IEnumParameterViewModel
    {
        List<string> EnumerationItems { get; }
        IEnumerable<string> GetVisibleEnumerationItems();
        event EventHandler ResetEnumerationItemsToDefault;
        event EventHandler EnumerationItemStringDataObjectReferenceChanged;
    }
}
