/*
 * Class-level attribute that tags a DTM class with a device id and a pump-drive flag. Both
 * constructors set the id, and IsPumpDrive stays false unless the two-argument form is used.
 */
using System;

namespace DRASATOR.IDTMLib.DtmInformation
{
    /// <summary>
    /// Attribute class for information about the DTM.
    /// </summary>
    [AttributeUsage( AttributeTargets.Class )]
    public class DtmIdentificationAttribute : Attribute
    {
        #region private members

        private bool mIsPumpDrive;
        private int mDeviceId = -1;

        #endregion

        #region constructor

        public DtmIdentificationAttribute( int deviceId )
        {
            mDeviceId = deviceId;
        }

        /// <summary>
        /// Chains to the one-argument constructor, so the id is assigned in one place.
        /// </summary>
        public DtmIdentificationAttribute( int deviceId, bool isPumpDrive )
            : this( deviceId )
        {
            mIsPumpDrive = isPumpDrive;
        }

        #endregion

        #region properties

        public bool IsPumpDrive
        {
            get { return mIsPumpDrive; }
        }

        public int DeviceId
        {
            get { return mDeviceId; }
        }

        #endregion
    }
}
