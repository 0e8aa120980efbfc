/*
 * Common base of all parameter view models. It keeps the parameter descriptor, formats its
 * internal id as hexadecimal, and composes the display name from the menu number, a domain marker,
 * an optional internal id and the name. Subclasses do their setup in OnInit, which runs through
 * Init after construction. HasSearchFocus is the flag the tree's search commands move from match
 * to match.
 */
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.DeviceDescription;

using Ixmetia.Common.Dispatching;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.ViewModels
{
  /// <summary>
  /// abstract class for all parameter view models
  /// </summary>
  public abstract class ParameterViewModel : ParameterUIItemViewModel
  {
    protected ParameterViewModel(IParameterDataSet editDataSet, IKernel kernel, IOnlineManager onlineManager,
      IParameterManager parameterManager, ParameterDescriptor parameterDescriptor, IDispatcher guiDispatcher, bool showInternalId)
      : base(editDataSet, kernel, onlineManager, parameterManager, parameterDescriptor, guiDispatcher)
    {
      ParameterDescriptor = parameterDescriptor;
    }

    /// <summary>
    /// Internal parameter id
    /// </summary>
    public string InternalId
    {
      // Formatted as uppercase hexadecimal; for example 26 becomes "1A".
      get { return ParameterDescriptor.DataObject.InternalId.ToString("X"); }
    }

    /// <summary>
    /// description of this editable parameter from the device description file
    /// </summary>
    protected ParameterDescriptor ParameterDescriptor { get; private set; }

    /// <summary>
    /// called after parameter descriptor is available
    /// </summary>
    protected abstract void OnInit();

    /// <summary>
    /// initializes root view model and all children recursively
    /// </summary>
    public void Init()
    {
      // Called by ParameterListViewModel after the constructor chain has finished, so OnInit can
      // rely on subclass fields being set.
      OnInit();
    }

    private bool mHasSearchFocus;
    public bool HasSearchFocus
    {
      get
      {
        return mHasSearchFocus;
      }
      set
      {
        if (value != mHasSearchFocus)
        {
          mHasSearchFocus = value;
          OnPropertyChanged(nameof(HasSearchFocus));
        }
      }
    }

    public string ParameterName
    {
      get
      {
        var value = string.Empty;
        if (ShowGroupIdentifier)
        {
          var menuNumber = MenuNumber;
          value += menuNumber;

          // Any domain other than Local or Global throws, so every parameter shown with its group
          // identifier needs one of these two.
          switch (ParameterDescriptor.DataObject.Domain)
          {
            case Domain.Local:
              value += $" (L)";
              break;
            case Domain.Global:
              value += $" (G)";
              break;
            default:
              throw new System.ComponentModel.InvalidEnumArgumentException($"Domain of {Name}");
          }

          if (ShowInternalId)
          {
            value += "(" + InternalId + ")";
          }
        }

        // Example: menu number "2.1", Global domain, internal id 26 and name "Gain" give "2.1
        // (G)(1A) Gain". With ShowGroupIdentifier false the result is " Gain", keeping the leading
        // space.
        return value + (" " + Name);
      }
    }
  }
}
