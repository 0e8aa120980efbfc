/*
 * Turns the kernel's asynchronous window calls into blocking, string-returning calls, always for
 * the project node fixed at construction.
 */
using System;

using DRASATOR.ExtensionPlugIn.ComInterfaces;

using PWID.Interfaces;

using static Quanevel.PlugInHelper.QuanevelExtensions;

namespace DRASATOR.ExtensionPlugIn.DTMExtensions
{
  /// <summary>
  /// Opens windows for the one project node it was created with.
  /// </summary>
  internal class ShowDtmWindowService : IShowDtmWindowService
  {
    private readonly IQuaneVelKernel mQuanevelKernel;
    private readonly IQuaneVelProjectNode mProjectNode;
    private readonly IQuaneVelUIKernel mUIKernel;

    /// <summary>
    /// Both arguments must be non-null; the UI kernel is read once here, so later changes to the
    /// kernel's UserInterface property are not seen.
    /// </summary>
    public ShowDtmWindowService(IQuaneVelKernel quanevelKernel, IQuaneVelProjectNode projectNode)
    {
      mQuanevelKernel = quanevelKernel ?? throw new ArgumentNullException(nameof(quanevelKernel));
      mProjectNode = projectNode ?? throw new ArgumentNullException(nameof(projectNode));
      mUIKernel = mQuanevelKernel.UserInterface;
    }

    /// <summary>
    /// The UIType value is cast to the kernel's enum by its underlying number, so both enums must
    /// keep matching values.
    /// </summary>
    public string ShowWindow(UIType uiType)
    {
      // Blocks until the window call returns its string result.
      return mUIKernel.ShowWindowAsync(mProjectNode, (PWID.Enumerations.QuaneVelEnumUserinterfaceType)uiType).GetAwaiter().GetResult();
    }

    public string ShowWindow(string typeInfo)
    {
      return mUIKernel.ShowWindowAsync(mProjectNode, typeInfo).GetAwaiter().GetResult();
    }
  }
}
