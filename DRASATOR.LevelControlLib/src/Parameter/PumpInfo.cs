/*
 * Holds the displayed state of one pump: the offline, error and manual on/off flags, its load, its
 * running time as text, its start and failure counts, and its pump type. PumpStatus builds one
 * instance per pump entry and copies them field by field for backups.
 */
namespace DRASATOR.LevelControlLib.Parameter
{
  #region Class PumpInfo

  public class PumpInfo
  {
    private bool mOffline;
    private bool mError;
    private bool mManualOff;
    private bool mManualOn;
    private int mLoad;
    /// <summary>
    /// Default running time in the same hours:minutes:seconds layout that PumpStatus writes.
    /// </summary>
    private string mRunningHours="000:00:00";
    private int mNumberOfStarts;
    private int mNumberOfFailures;
    private Type mType;


    /// <summary>
    /// Assigns each property from its own field, so a new instance keeps the field defaults of
    /// false, 0 and "000:00:00". Pumptype is not assigned and stays at the first enum value,
    /// Kaskade.
    /// </summary>
    public PumpInfo()
    {
      Offline = mOffline;
      Error = mError;
      ManualOff = mManualOff;
      ManualOn = mManualOn;
      Load = mLoad;
      RunningHours = mRunningHours;
      NumberOfStarts = mNumberOfStarts;
      NumberOfFailures = mNumberOfFailures;
    }

    #region Properties

    public bool Offline
    {
      get => mOffline;
      set => mOffline = value;
    }

    public bool Error
    {
      get => mError;
      set => mError = value;
    }

    public bool ManualOff
    {
      get => mManualOff;
      set => mManualOff = value;
    }

    public bool ManualOn
    {
      get => mManualOn;
      set => mManualOn = value;
    }

    public int Load
    {
      get => mLoad;
      set => mLoad = value;
    }

    public string RunningHours
    {
      get => mRunningHours;
      set => mRunningHours = value;
    }

    public int NumberOfStarts
    {
      get => mNumberOfStarts;
      set => mNumberOfStarts = value;
    }

    public int NumberOfFailures
    {
      get => mNumberOfFailures;
      set => mNumberOfFailures = value;
    }

    public Type Pumptype
    {
      get => mType;
      set => mType = value;
    }
    #endregion

    /// <summary>
    /// Kind of pump; the pump status parsing in PumpStatus leaves it at its default.
    /// </summary>
    public enum Type
    {
      Kaskade,
      Jockey,
      Flying
    };
  }

  #endregion
}
