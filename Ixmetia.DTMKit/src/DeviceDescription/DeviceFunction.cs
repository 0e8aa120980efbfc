/*
 * Abstract base for a device function identified by an integer code, carrying an error flag and
 * text, an optional parameter data set, a flag to upload all parameters and a list of dependent
 * parameters to upload. Subclasses serialize themselves to and from XML, and OnExecuted, when
 * called, hands the function itself to every ExecutedEvent subscriber.
 */
using System.Collections;

namespace Ixmetia.DTMKit.DeviceDescription
{
	public abstract class DeviceFunction
	{
        public delegate void ExecutedDelegate(DeviceFunction function);
        public event ExecutedDelegate ExecutedEvent;

        int mFunctionCodeAsInt;

        protected bool mError = false;
        protected string mErrorInfo;
		
        bool mDoUploadOfAllParameters = false;
		ParameterDataSet mDataSet;

		ArrayList mUploadListOfDependentParams;

        public DeviceFunction(int functionCodeAsInt)
		{
            mFunctionCodeAsInt = functionCodeAsInt;
		}

		public bool Error
		{
			get
			{
				return mError;
			}
			set
			{
				mError = value;
			}
		}

		public string ErrorInfo
		{
            get
            {
                return mErrorInfo;
            }
            set
            {
                mErrorInfo = value;
            }
		}

		public bool DoUploadOfAllParameters
		{
			get
			{
				return mDoUploadOfAllParameters;
			}
			set
			{
				mDoUploadOfAllParameters = value;
			}
		}

		public ParameterDataSet DataSet
		{
			get
			{
				return mDataSet;
			}
			set
			{
				mDataSet = value;
			}
		}

		public ArrayList UploadListOfDependentParams
		{
			get
			{
				return mUploadListOfDependentParams;
			}
			set
			{
				mUploadListOfDependentParams = value;
			}
		}

        public int FunctionCodeAsInt
        {
            get
            {
                return mFunctionCodeAsInt;
            }
        }

        public abstract string ToXML { get; }
		public abstract void FromXML(string xml);
		
        public virtual void OnExecuted()
		{
            // With no handler attached the call does nothing; the function passes itself so one
            // handler can serve many functions.
            if (ExecutedEvent != null)
			{
                ExecutedEvent(this);
			}
		}
	}
}
