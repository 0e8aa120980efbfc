/*
 * Stored settings for one trend curve: parameter identity, visibility, Y-axis limits, container
 * and curve index.
 */
namespace DRASATOR.DTMLib.OCX.TrendViewer
{
    public struct CurveSavedSettings
  {
      public string ParamID;
      public bool Visible;
      public double YScaleMax;
      public double YScaleMin;
      public uint InternalId;
      public bool HasInternalId;
      public uint DeviceContainer;
      public int CurveIndex; 
  }
}
