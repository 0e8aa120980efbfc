/*
 * String identifiers for cloud-tracked actions; each constant's value equals its name.
 */
namespace DRASATOR.DTMLib.Tracking.Cloud
{
  public static class ActionId
  {
    public const string VirtualImpellerTrimming = "VirtualImpellerTrimming";
  }
}
