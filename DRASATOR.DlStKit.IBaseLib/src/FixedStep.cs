namespace DRASATOR.DlStKit.IBaseLib
{
    /// <summary>
    /// Fixed steps use negative IDs, apart from positive IDs elsewhere.
    /// </summary>
    public enum FixedStep
    {
        /// <summary>
        /// Current is a marker for the step now running, not a real step.
        /// </summary>
        Current = -9999,
        Init = -10,
        ParameterCollection = -20,
        DeviceCheck = -30,
        FWOrParamFileUpdate = -40,
        Worksettings = -50,
        ParameterSettings = -60,
        DeviceClearing = -70,
        MiscSteps = -80,        //Misc means miscellaneous (DE: sonstige/verschiedene)
        PrintSettings = -90,
        SaveSetting = -100,
        CleanUp = -110,
    } //public enum FixedStep
} //namespace DRASATOR.DlStKit.IBaseLib
