namespace DRASATOR.CommDTM.OCX.FirmwareControls
{
    /// <summary>
    /// Reflects the states of the firmware-wizard dialog.
    /// </summary>
    public enum WizardMode
    {
        /// <summary>
        /// Failure occurred in a Workstep. This is the only mode where
        /// only RETRY or QUIT is offered. The next button sets the mode.
        /// </summary>
        RetryWorkstep,

        /// <summary>
        /// A workstep has been passed successfully and MORE UPDATES
        /// may be done. This mode is the only one where NEXT works as exepcted:
        /// it shows the next Page, can set any Button
        /// </summary>
        MoreUpdates,

        /// <summary>
        /// Firmware update is running
        /// </summary>
        Running,

        /// <summary>
        /// After completing the firmware-update, devices were added or removed from the ciruit.
        /// So let the user decide what to do: do another update or quit.
        /// </summary>
        RetrySearchDevicesChanged,

        /// <summary>
        /// After completing the firmware-update, no device at all was seen:
        /// this Was probably a failed search: offer retry or let the user quit
        /// with the current update state: do another update or quit.
        /// </summary>
        RetrySearchNoDevice,

        /// <summary>
        /// Let the user know, that during an update all fieldbusses will be going
        /// off the circuit and so need to cancel or begin the update: the wizard
        /// returns to the caller (off line DTM for stand alone applications) in any
        /// caes.
        /// </summary>
        ConfirmStart,

        /// <summary>
        /// Perform the actual firmware update.
        /// </summary>
        Start,

        /// <summary>
        /// Some child-DTMs are checked-out thus being online. No update of their devices possible,
        /// so let the user decide what to do: do another update or quit.
        /// </summary>
        RetryChildDtmsOnline
    }
}
