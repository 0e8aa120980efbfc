/*
 * Wraps one fieldbus function code as a kit device function. The caller supplies the XML request
 * text, which goes out through ToXML, and FromXML loads the device's XML reply into a
 * TransactionResponse. After execution, OnExecuted sets the error state from that reply and drops
 * any cached response values, so ResponseValues splits the new reply on its next read.
 */
using System;
using DRASATOR.PumpDriveLib.Communication.XML;
using Ixmetia.DTMKit.XML;
using DRASATOR.PumpDriveLib.Devices.Fieldbus;

namespace DRASATOR.PumpDriveLib.Parameter
{
	public class DeviceFunction :	Ixmetia.DTMKit.DeviceDescription.DeviceFunction
	{
		private string mFrame = "";
		private FunctionCodes mFc;
		private TransactionResponse mXMLResponse;
		private string mXMLRequest;
		private string[] mResponseValues;

		/// <summary>
		/// The base class receives the function code cast to a byte.
		/// </summary>
		public DeviceFunction(FunctionCodes fc, Ixmetia.DTMKit.XML.Manager manager) : base((byte)fc)
		{
			mFc = fc;
			mXMLResponse = new TransactionResponse(manager);
		}

		public FunctionCodes FC
		{
			get { return mFc; }
		}

		public override void FromXML(string xml)
		{
			mXMLResponse.Load(xml);
		}

		
		public TransactionResponse XMLResponse
		{
			get{ return mXMLResponse;}
		}

		public string XMLRequest
		{
			get { return mXMLRequest; }
			set { mXMLRequest = value; }
		}

		public override string ToXML
		{
			get	{return mXMLRequest;}
		}


		public virtual string Frame
		{
			get{ return mFrame;}
			set{ mFrame = value;}
		}

		/// <summary>
		/// Anhand von ; getrennten Zeichenketten des Response werden die einzelnen Werte in ein String-Array geschrieben
		/// </summary>
		public string[] ResponseValues
		{
			get
			{
				if(mResponseValues == null)
				{
					// The reply is split once and cached until OnExecuted clears it. A reply "1;2"
					// yields ["1","2"], and an empty reply yields a single empty string.
					mResponseValues = mXMLResponse.DataAsString.Split(';');
				}
				return mResponseValues;
			}
		}

		#region IFunction Member

		public override void OnExecuted()
		{
			// Cleared first, so values split from an earlier reply are not returned after a new
			// execution.
			mResponseValues = null;
			//Check if Errorinfo is available
			if (mXMLResponse.ErrorInfo != null)
			{
				// An empty ErrorInfo, like a null one, resets the error state.
				if (mXMLResponse.ErrorInfo != "")
				{
					mError = true;
					mErrorInfo = mXMLResponse.ErrorInfo;
				}
				else
				{
					mError = false;
					mErrorInfo = "";
				}
			}
			else
			{
				mError = false;
				mErrorInfo = "";
			}

			base.OnExecuted ();
		}

		#endregion	
	}
}
