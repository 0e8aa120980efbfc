/*
 * One histogram dimension: a maximum fixed at construction, plus a loop position and an index that
 * callers change.
 */
namespace DRASATOR.LevelControlLib.OCX.Histogram
{
  /// <summary>
  /// Beschreibt die einzelnen Dimensionen des Histogramms
  /// </summary>
  public class HistogramDimension
  {
    private int mMax;
    private int mCurrentLoopPosition;
    private int mIndex;

    /// <summary>
    /// Read-only, because the maximum can only be set through the constructor.
    /// </summary>
    public int Max
    {
      get { return mMax; }
    }

    public int CurrentLoopPosition
    {
      get { return mCurrentLoopPosition; }
      set { mCurrentLoopPosition = value; }
    }

    public int Index
    {
      get { return mIndex; }
      set { mIndex = value; }
    }

    public HistogramDimension(int max)
    {
      mMax = max;
    }
  }
}
