/*
 * Settable values that the description manager reads when loading a description for a connected
 * device and when checking whether that description is up to date. The strings start empty, and
 * the availability flag starts false.
 */
namespace DRASATOR.DTMLib.Parameter
{
  public class DeviceDescriptionLoadParameters
  {
    private bool mInformationAvailable;
    private string mFirmwareVersion = "";
    private string mParameterSet = "";
    private string mVariantCode = "";

    public DeviceDescriptionLoadParameters()
    {
    }

    public bool InformationAvailable
    {
      get { return mInformationAvailable; }
      set { mInformationAvailable = value; }
    }

    public string FirmwareVersion
    {
      get { return mFirmwareVersion; }
      set { mFirmwareVersion = value; }
    }

    public string ParameterSet
    {
      get { return mParameterSet; }
      set { mParameterSet = value; }
    }

    public string VariantCode
    {
      get { return mVariantCode; }
      set { mVariantCode = value; }
    }
  }
}
