/*
 * Bundles two boolean flags and an untyped list of dependent parameters into one job object, set
 * through the constructor or later through plain get/set properties.
 */
using System.Collections;
using Ixmetia.DTMKit;

namespace DRASATOR.DTMLib.Parameter
{
    public class DRASATORJob
    {
        #region Member Variables

        bool mReset = false;
        bool mUpload = false;
        /// <summary>
        /// Element types are not checked here, and the list stays null if the constructor receives
        /// null.
        /// </summary>
        ArrayList mUploadListOfDependentParams;

        #endregion

        #region Public properties

        public bool Reset
        {
            get { return mReset; }
            set { mReset = value; }
        }

        public bool Upload
        {
            get { return mUpload; }
            set { mUpload = value; }
        }

        public ArrayList UploadListOfDependentParams
        {
            get { return mUploadListOfDependentParams; }
            set { mUploadListOfDependentParams = value; }
        }

        #endregion Public properties

        #region Constructors

        /// <summary>
        /// Keeps the caller's list reference, so later changes to that list show through
        /// UploadListOfDependentParams.
        /// </summary>
        public DRASATORJob(bool reset, bool upload, ArrayList uploadListOfDependentParams)
        {
            mReset = reset;
            mUpload = upload;
            mUploadListOfDependentParams = uploadListOfDependentParams;
        }

        #endregion Constructors
    }
}
