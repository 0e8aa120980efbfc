namespace DRASATOR.DlStKit.IBaseLib.Parameter
{
    /// <summary>
    /// Summary of POT (parameter object type).
    /// </summary>
    public enum POT
    {
        /// <summary>
        /// The type tells how a parameter value is stored.
        /// </summary>
        CHAR = 0,
        NUM = 1,
        BOOL = 2,
        DIR = 3,
        FILE = 4,
        OBJECT = 5
    }

    /// <summary>
    /// Summary of ParameterAttribute.
    /// </summary>
    public enum ParameterAttribute
    {
        Normal = 0,
        /// <summary>
        /// The values are powers of two, so attributes can be joined with bitwise OR, except
        /// Normal, which is zero.
        /// </summary>
        Password = 1,
        Decrypted = 2,
        Encrypted = 4,
        Private = 8,
        Protected = 16
    }

    /// <summary>
    /// Summary of ParameterHandlerClientType.
    /// </summary>
    public enum ParameterHandlerClientType
    {
        /// <summary>
        /// These client types are what IPermissionRights lists for read, write and create rights.
        /// </summary>
        PHC_Framework = 0,
        PHC_Application = 1,
        PHC_Database = 2,
        PHC_Guest = 3,
        PHC_Unknown = 4
    }

    /// <summary>
    /// Summary of ParameterSource.
    /// </summary>
    public enum ParameterSource
    {
        /// <summary>
        /// Sources take the place of separate stores, so the same name can hold different values
        /// under different sources.
        /// </summary>
        PS_Default = 0,
        PS_CommandLine = 1,
        PS_AppConfig = 2,
        PS_Database = 3,
        PS_User = 4,
        PS_FrameworkConfig = 5,
        PS_DatabaseConfig = 6,
        Resources = 7,
        MultiLanguage = 8,
        PS_Application = 9,
        PS_Unknown = 10,
        /// <summary>
        /// All and Any are search choices, not stores.
        /// </summary>
        All = 11,
        Any = 12,
        /// <summary>
        /// Privat1 to Privat10 are free slots numbered 13 to 22.
        /// </summary>
        Privat1 = 13,
        Privat2 = 14,
        Privat3 = 15,
        Privat4 = 16,
        Privat5 = 17,
        Privat6 = 18,
        Privat7 = 19,
        Privat8 = 20,
        Privat9 = 21,
        Privat10 = 22,
        /// <summary>
        /// The device's parameter sets, as DRASATOR.DlStKit.BaseLib's ParameterHandlerClient grants them to clients.
        /// </summary>
        NVDefaults = 23,
        NVActual = 24,
        Factory = 25,
        FactoryProt = 26,
        Staging = 27,
        EMCSpecial = 28,
        CustomerDefault = 29,
        Customer = 30
    }
} // namespace DRASATOR.DlStKit.IBaseLib.Parameter
