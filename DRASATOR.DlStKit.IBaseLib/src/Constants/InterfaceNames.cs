namespace DRASATOR.DlStKit.IBaseLib.Constants
{
    /// <summary>
    /// The class InterfaceNames is used to store the names of all interfaces of
    /// type IBaseObject (e.g. IErrorHandler, ...). They have to be stored here to make sure
    /// they are consistent in the whole project.
    /// </summary>
    public class InterfaceNames
    {
        /// <summary>
        /// These names are lookup keys, so a caller and a provider must use the same constant for
        /// the same interface.
        /// </summary>
        public const string ErrorHandler = "IErrorHandler";

        public const string StatusMonitor = "IStatusMonitor";
        /// <summary>
        /// Numbered names are separate keys; asking for StatusMonitor does not yield
        /// StatusMonitor2.
        /// </summary>
        public const string StatusMonitor2 = "IStatusMonitor2";

        public const string ParameterHandler = "IParameterHandler";
        public const string ParameterHandler2 = "IParameterHandler2";
        public const string ParameterHandler3 = "IParameterHandler3";

        public const string LogMonitor = "ILogMonitor";
        public const string LogMonitor2 = "ILogMonitor2";                       

        public const string DevicePowerSupply = "IDevicePowerSupply";
        public const string NetworkDrive = "INetworkDrive";
        public const string ContextHandler = "IContextHandler";

		/// <summary>
		/// Unlike the short names above, these two keys are full type names, so their namespace and
		/// type name must stay as written.
		/// </summary>
		public const string IUnitConverter = "DRASATOR.DlStKit.IBaseLib.Converter.IUnitConverter";
		public const string IJobStorage = "DRASATOR.DlStKit.IBaseLib.Storage.IJobStorage";
    }
} // end of namespace DRASATOR.DlStKit.IBaseLib.Constants
