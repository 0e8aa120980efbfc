namespace DRASATOR.IDTMLib.ProgressBar
{
    /// <summary>This is an IDTM-Library interface that enables the GUI to handle a Progress Bar.</summary>
    public interface IProgressBar
    {
        /// <summary>Event Handler for Performing a Progress Value event.</summary>
        event PerformProgressValueDelegate PerformProgressValueEvent;

        /// <summary>Raises the PerformProgressValue event from IDTMLib.</summary>
        /// <param name="eventArgs">Arguments for the PerformProgressesValue event.</param>
        void RaisePerformProgressValueEvent(ProgressBarEventArgs eventArgs);
    }

    /// <summary>Delegate for raising events.</summary>
    /// <param name="eventArgs">Arguments for the PerformProgressValue event.</param>
    public delegate void PerformProgressValueDelegate(ProgressBarEventArgs eventArgs);
}
