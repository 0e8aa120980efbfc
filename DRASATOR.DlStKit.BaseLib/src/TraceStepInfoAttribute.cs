/*
 * Keeps the display and outcome data of one step as plain mutable values behind the
 * IStepAttributes interface. Each property only reads or writes its own private field, with no
 * validation, locking or change notification, so readers see whatever the last caller assigned.
 * Fields start at fixed defaults: Active activation, empty strings, zero numbers, null references
 * and, per the note below, Idle state and Unknown result.
 */
using System;
using System.Windows.Forms;
using DRASATOR.DlStKit.BaseLib;
using DRASATOR.DlStKit.IBaseLib.Steps;

namespace DRASATOR.DlStKit.BaseLib
{
	public class TraceStepInfoAttribute : IStepAttributes
	{
        #region "Properties"
        /// <summary>
        /// Starts as Active, so a step whose activation is never set reads as active to any
        /// consumer of this value.
        /// </summary>
        public DRASATOR.DlStKit.IBaseLib.Steps.StepActivation Activation
        {
            get
            {
                return mActivation;
            }
            set
            {
                mActivation = value;
            }
        }
        private DRASATOR.DlStKit.IBaseLib.Steps.StepActivation mActivation = StepActivation.Active;

        /// <summary>
        /// Stores the caller's control reference itself, so later changes to that control show
        /// through this property; it is null until assigned.
        /// </summary>
        public System.Windows.Forms.Control AdditionalControl
        {
            get
            {
                return mAdditionalControl;
            }
            set
            {
                mAdditionalControl = value;
            }
        }
        private System.Windows.Forms.Control mAdditionalControl = null;

        /// <summary>
        /// String properties start empty rather than null, but the setters accept null, so readers
        /// cannot assume a non-null value after an assignment.
        /// </summary>
        public string ExtendedText
        {
            get
            {
                return mExtendedText;
            }
            set
            {
                mExtendedText = value;
            }
        }
        private string mExtendedText = "";

        public string HelpText
        {
            get
            {
                return mHelpText;
            }
            set
            {
                mHelpText = value;
            }
        }
        private string mHelpText = "";

        /// <summary>
        /// Defaults to 0, and nothing here checks uniqueness, so two instances can carry the same
        /// ID.
        /// </summary>
        public int ID
        {
            get
            {
                return mID;
            }
            set
            {
                mID = value;
            }
        }
        private int mID = 0;

        public string ImagePath
        {
            get
            {
                return mImagePath;
            }
            set
            {
                mImagePath = value;
            }
        }
        private string mImagePath = "";

        public string MainText
        {
            get
            {
                return mMainText;
            }
            set
            {
                mMainText = value;
            }
        }
        private string mMainText = "";

        /// <summary>
        /// No range is enforced: a value such as -5 or 150 is stored and returned unchanged, so any
        /// bounding belongs to the caller.
        /// </summary>
        public int Progress
        {
            get
            {
                return mProgress;
            }
            set
            {
                mProgress = value;
            }
        }
        private int mProgress = 0;

        public DRASATOR.DlStKit.IBaseLib.Steps.StepResult Result
        {
            get
            {
                return mResult;
            }
            set
            {
                mResult = value;
            }
        }
        private DRASATOR.DlStKit.IBaseLib.Steps.StepResult mResult = DRASATOR.DlStKit.IBaseLib.Steps.StepResult.Unknown;

        public DRASATOR.DlStKit.IBaseLib.Steps.StepState State
        {
            get
            {
                return mState;
            }
            set
            {
                mState = value;
            }
        }
        /// <summary>
        /// A new step starts in state Idle, and with result Unknown, until a caller assigns
        /// otherwise.
        /// </summary>
        private DRASATOR.DlStKit.IBaseLib.Steps.StepState mState = DRASATOR.DlStKit.IBaseLib.Steps.StepState.Idle;

        public string SubText
        {
            get
            {
                return mSubText;
            }
            set
            {
                mSubText = value;
            }
        }
        private string mSubText = "";

        /// <summary>
        /// Both application-specific members are opaque to this class; it never reads them and only
        /// stores and hands back what was set, with 0 and null as defaults.
        /// </summary>
        public int ApplicationSpecificResult
        {
            get
            {
                return mApplicationSpecificResult;
            }
            set
            {
                mApplicationSpecificResult = value;
            }
        }
        private int mApplicationSpecificResult = 0;

        public object ApplicationSpecificData
        {
            get
            {
                return mApplicationSpecificData;
            }
            set
            {
                mApplicationSpecificData = value;
            }
        }
        private object mApplicationSpecificData = null;
        #endregion
    }
}
