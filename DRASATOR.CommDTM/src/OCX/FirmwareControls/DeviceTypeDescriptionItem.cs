/*
 * Pairs a device id with its display text for the device-type list. Items sort by that text
 * through an explicit IComparable implementation, so ordering works only through the interface,
 * for example with Array.Sort.
 */
using System;

namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
  public class DeviceTypeDescriptionItem : System.IComparable
  {
    #region private fields

    private int mDeviceId = -1;
    private string mDeviceTypeDescription = "";

    #endregion

    #region public methods

    public DeviceTypeDescriptionItem( int deviceId, string deviceTypeDescription )
    {
      mDeviceId = deviceId;
      mDeviceTypeDescription = deviceTypeDescription;
    } // DeviceTypeDescriptionItem( int deviceId, string deviceTypeDescription )

    #endregion

    #region Properties

    public int DeviceId
    {
      get { return mDeviceId; }
    } // DeviceId

    public string DeviceTypeDescription
    {
      get { return mDeviceTypeDescription; }
    } // DeviceTypeDescription

    #endregion

    #region IComparable Members

    /// <summary>
    /// An argument that is null or not a DeviceTypeDescriptionItem makes this item compare greater
    /// and returns 1. Otherwise the order follows String.Compare on the description texts, so
    /// "Alpha" comes before "Beta".
    /// </summary>
    int System.IComparable.CompareTo( object obj )
    {
      DeviceTypeDescriptionItem xx = this;
      DeviceTypeDescriptionItem yy = obj as DeviceTypeDescriptionItem;
      if ( xx == null && yy == null )
      {
        return 0;
      } // if ( xx == null && yy == null )

      if ( xx != null && yy == null )
      {
        return 1;
      }

      if ( xx == null && yy != null )
      {
        return -1;
      }

      return String.Compare( xx.DeviceTypeDescription, yy.DeviceTypeDescription );
    } // CompareTo( object obj )

    #endregion

  } // class DeviceTypeDescriptionItem
} // namespace DRASATOR.CommDTM.OCX.FirmwareControls
