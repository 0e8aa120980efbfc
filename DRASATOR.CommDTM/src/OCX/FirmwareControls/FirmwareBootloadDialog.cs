/*
 * A dialog that lets the user pick one device type from a list and gives back the chosen id
 * through DeviceId. DeviceId stays -1 when nothing is selected or the dialog is cancelled. The
 * list box is bound to the item array: it shows DeviceTypeDescription and returns DeviceId as the
 * selected value. The localization manager must be stored before InitializeComponent, because that
 * method builds its resource manager from it. The Ok button is enabled only while a row is
 * selected.
 */
using System;
using Ixmetia.DTMKit;
using Ixmetia.Common.Localization;

namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
  public partial class FirmwareBootloadDialog :System.Windows.Forms.Form
  {
    private int mDeviceId = -1;
    private readonly ILocalizationManager mLocalization;

    public FirmwareBootloadDialog( ILocalizationManager localization, DTMBObase bo, DeviceTypeDescriptionItem[] deviceTypeDescriptions )
    {
      mLocalization = localization;
      InitializeComponent();
      // bo and its Kernel must not be null, since the manufacturer icon is read from them here.
      this.Icon = bo.Kernel.ManufacturerIcon;
      FillListBoxDeviceTypeDescriptions( deviceTypeDescriptions );
    } // FirmwareBootloadDialog( ILocalizationManager localization, DTMBObase bo, DeviceTypeDescriptionItem[] deviceTypeDescriptions )

    public int DeviceId
    {
      get { return mDeviceId; }
    } // DeviceId

    private void FillListBoxDeviceTypeDescriptions( DeviceTypeDescriptionItem[] deviceTypeDescriptions )
    {
      lbDeviceTypesSelection.DataSource = deviceTypeDescriptions;
      lbDeviceTypesSelection.DisplayMember = "DeviceTypeDescription";
      lbDeviceTypesSelection.ValueMember = "DeviceId";
      // The handler is attached after binding, so it misses the selection change caused by setting
      // DataSource. The Load handler sets the first state instead, and Dispose removes the handler
      // again.
      lbDeviceTypesSelection.SelectedIndexChanged += SelectedIndexChangedEventhandler;
    } // FillListBoxDeviceTypeDescriptions( DeviceTypeDescriptionItem[] deviceTypeDescriptions )

    #region Eventhandler

    private void OkClickedEventhandler( object sender, EventArgs e )
    {
      // Closing through Ok keeps whatever id the selection handler stored last.
      this.Close();
    } // OkClickedEventhandler( object sender, EventArgs e )

    private void CancelClickedEventhandler( object sender, EventArgs e )
    {
      // The id is reset so callers see -1 after a cancel, even if a row was selected.
      mDeviceId = -1;
      this.Close();
    } // CancelClickedEventhandler( object sender, EventArgs e )

    private void SelectedIndexChangedEventhandler( object sender, EventArgs e )
    {
      if ( lbDeviceTypesSelection.SelectedIndex == -1 )
      {
        mDeviceId = -1;
        cmdOk.Enabled = false;
        return;
      } // if ( lbDeviceTypesSelection.SelectedIndex == -1 )

      // SelectedValue is the bound item's DeviceId because ValueMember names that property, which
      // is why it can be cast to int.
      mDeviceId = (int)lbDeviceTypesSelection.SelectedValue;
      cmdOk.Enabled = true;
    } // SelectedIndexChangedEventhandler( object sender, EventArgs e )

    private void LoadEventhandler( object sender, EventArgs e )
    {
      // Runs the selection logic once at startup, so the Ok button and the id match the list's
      // first selection, or no selection.
      SelectedIndexChangedEventhandler( lbDeviceTypesSelection, EventArgs.Empty );
    } // LoadEventhandler( object sender, EventArgs e )

    #endregion

  } // class FirmwareBootloadDialog
} // namespace DRASATOR.CommDTM.OCX.FirmwareControls
