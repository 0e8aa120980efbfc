namespace DRASATOR.DTMLib.OCX.HMIControl
{
    /// <summary>
    /// Virtual key codes.
    /// </summary>
    public enum HMIKeyCode
    {
        /// <summary>
        /// The operational key is pressed.
        /// </summary>
        KeyOperational = 0,

        /// <summary>
        /// The diagnostic key is pressed.
        /// </summary>
        KeyDiagnostic = 1,

        /// <summary>
        /// The settings key is pressed.
        /// </summary>
        KeySettings = 2,

        /// <summary>
        /// The information key is pressed.
        /// </summary>
        KeyInformation = 3,

        /// <summary>
        /// The up key is pressed.
        /// </summary>
        KeyUp = 4,

        /// <summary>
        /// The escape key is pressed.
        /// </summary>
        KeyEsc = 5,

        /// <summary>
        /// The ok key is pressed.
        /// </summary>
        KeyOk = 6,

        /// <summary>
        /// The help key is pressed.
        /// </summary>
        KeyHelp = 7,

        /// <summary>
        /// The down key is pressed.
        /// </summary>
        KeyDown = 8,

        /// <summary>
        /// The manual key is pressed.
        /// </summary>
        KeyManual = 9,

        /// <summary>
        /// The off key is pressed.
        /// </summary>
        KeyOff = 10,

        /// <summary>
        /// The automatic key is pressed.
        /// </summary>
        KeyAuto = 11,

        /// <summary>
        /// The function key is pressed.
        /// </summary>
        KeyFunction = 12,
    }
}
