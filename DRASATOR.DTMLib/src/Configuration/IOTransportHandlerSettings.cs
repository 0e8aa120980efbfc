/*
 * Abstract holder for the settings of one transport handler. Assembly name, driver type, full
 * name, unique name and named pipe name are plain get/set fields with no checks. Each subclass
 * must supply the assembly path and file. SerialDriverSettings finds handlers by comparing
 * FullName.
 */
using DRASATOR.DTMLib.Drivers;
using DRASATOR.DTMLib.Engine;



namespace DRASATOR.DTMLib.Configuration
{
	public abstract class IOTransportHandlerSettings
	{
		#region Variables
		private string mAssemblyName;
        private DeviceDriverType mDriverType;
        private string mFullName;
        private string mUniqueName;
		private string mNamedPipeName;
        #endregion

        #region Constructors

        public IOTransportHandlerSettings()
        {
        }

        #endregion

        #region Properties
		/// <summary>
		/// Abstract, so each concrete settings class decides how its assembly location is formed.
		/// </summary>
		public abstract string AssemblyPathAndFile {get;}

		public string AssemblyName 
		{
			get
			{
				return mAssemblyName;
			}
			set
			{
				mAssemblyName = value;
			}
		}

        public DeviceDriverType DriverType
        {
            get
            {
                return mDriverType;
            }
            set
            {
                mDriverType = value;
            }
        }
        
        /// <summary>
        /// SerialDriverSettings.GetTransportHandler compares this by exact string equality, so it
        /// acts as the lookup key.
        /// </summary>
        public string FullName 
        {
            get
            {
                return mFullName;
            }
            set
            {
                mFullName = value;
            }
        }

        public string UniqueName
        {
            get
            {
                return mUniqueName;
            }
            set
            {
                mUniqueName = value;
            }
        }

		public string NamedPipeName
		{
			get
			{
				return mNamedPipeName;
			}
			set
			{
				mNamedPipeName = value;
			}
		}
        #endregion
    }
}
