/*
 * Starts an automatic scan from the add-in. The constructor checks its arguments and builds a
 * ScanManager from the kernels and add-in. StartAutomaticScan first asks that manager to clear the
 * project. If that succeeds, it reloads settings from the registry and shows the AutomaticScanLog
 * dialog modally; otherwise it shows a localized failure message.
 */
using DRASATOR.ExtensionPlugIn.ComInterfaces;

using PWID.Interfaces;

using System;

using Ixmetia.Common.Localization;

using static Quanevel.PlugInHelper.QuanevelExtensions;

namespace DRASATOR.ExtensionPlugIn.AutomaticScan
{
  public class AutomaticScanService : IAutomaticScanService
  {
    private readonly ScanManager mScanManager;
    private readonly IQuaneVelUIKernel mQuaneVelUIKernel;
    private readonly AddInBase mAddInBase;
    private readonly ILocalizationManager mLocalization;

    public AutomaticScanService(IQuaneVelKernel quanevelKernel, IQuaneVelUIKernel quanevelUIKernel, AddInBase addInBase)
    {
      // quanevelKernel is not kept in a field, only handed to ScanManager, so it needs its own
      // explicit null check.
      if (quanevelKernel == null)
      {
        throw new ArgumentNullException(nameof(quanevelKernel));
      }

      mQuaneVelUIKernel = quanevelUIKernel ?? throw new ArgumentNullException(nameof(quanevelUIKernel));
      mAddInBase = addInBase ?? throw new ArgumentNullException(nameof(addInBase));
      mLocalization = addInBase.Localization;
      mScanManager = new ScanManager(quanevelKernel, quanevelUIKernel, addInBase);
    }

    public void StartAutomaticScan()
    {
      // The dialog opens only when the clear succeeds, and settings are reloaded before the dialog
      // is built.
      if (mScanManager.ClearProject())
      {
        mAddInBase.LoadSettingsFromRegistry();
        var dlg = new AutomaticScanLog(mScanManager, mQuaneVelUIKernel, mAddInBase, mAddInBase.QuanevelMode);
        dlg.ShowDialog();
      }
      else
      {
        var text = mLocalization.GetResString("MSG_TEXT_CLEAR_PROJECT_FAILED");
        var title = mLocalization.GetResString("MSG_TITLE_CLEAR_PROJECT_FAILED");
        mAddInBase.ShowMessageBox(text, title);
        return;
      }
    }
  }
}
