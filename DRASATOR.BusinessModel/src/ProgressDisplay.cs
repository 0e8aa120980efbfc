namespace DRASATOR.BusinessModel
{
    /// <summary>How an up/download shows its progress.</summary>
    public enum ProgressDisplay
    {
        NoProgress,
        WithProgress,
        WithProgressNoWindow
    }
}
