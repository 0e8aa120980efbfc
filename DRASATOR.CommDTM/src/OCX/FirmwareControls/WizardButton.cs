namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
    /// <summary>
    /// Buttons of the firmware wizard, whose effect depends on the current WizardMode.
    /// </summary>
    public enum WizardButton
    {
        /// <summary>
        /// continue updating
        /// </summary>
        Yes,
        
        /// <summary>
        /// cancel
        /// </summary>
        No,

        /// <summary>
        /// begin the firmware update process
        /// </summary>
        Start,

        /// <summary>
        /// forced close of wizard: mark unfinished workstep as failed
        /// </summary>
        Close,

        /// <summary>
        /// Exit wizard in a state which should allow reconnect the dtm
        /// </summary>
        Cancel,

        /// <summary>
        /// repeat last failed update-sequence
        /// </summary>
        Retry,

        /// <summary>
        /// Continue updating after correcting something.
        /// Sets the wizard-status to continue.
        /// </summary>
        Continue
    }
}
