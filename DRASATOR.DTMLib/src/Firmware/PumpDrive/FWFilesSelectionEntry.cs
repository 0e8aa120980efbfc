/*
 * Pairs one firmware file row with one motor parameter row; the constructor fixes both, they are
 * exposed read-only, and nulls pass through unchecked.
 */
namespace DRASATOR.DTMLib.Firmware.PumpDrive
{
  public class FWFilesSelectionEntry
  {
    private FWFilesEntry mFWFilesEntry;
    private MotorParametersEntry mMotorParametersEntry;
    public FWFilesSelectionEntry(FWFilesEntry fwFilesEntry, MotorParametersEntry motorParametersEntry)
    {
      mFWFilesEntry = fwFilesEntry;
      mMotorParametersEntry = motorParametersEntry;
    }
    public FWFilesEntry FWFilesEntry
    {
      get
      {
        return mFWFilesEntry;
      }
    }
    public MotorParametersEntry MotorParametersEntry
    {
      get
      {
        return mMotorParametersEntry;
      }
    }
  }
}
