/*
 * Abstract contract for pump status: subclasses back up, restore and copy their values, and raise
 * UpdateRequestFinishedEvent with themselves when an update finishes.
 */
using System;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;

namespace DRASATOR.DTMLib.Parameter
{
	/// <summary>
	/// This class gathers pump status values.
	/// </summary>
	public abstract class PumpStatus
	{

		#region Delegates

		public delegate void UpdateRequestFinished(PumpStatus ps);

		#endregion
	
		#region Events

		public abstract event UpdateRequestFinished UpdateRequestFinishedEvent;

		#endregion
	
	
		#region Public Member Functions
		
		public abstract void BackupPumpStatus();
		public abstract void Copy(PumpStatus pumpStatus);
		public abstract PumpStatus GetCopy();
		/// <summary>
		/// Subclasses that support updates must override this, because the base version always
		/// throws.
		/// </summary>
		public virtual void UpdateRequest(ParameterDataSet dataSet)
		{
			throw new Exception("The method or operation is not implemented in derived class.");
		}
		public abstract void RestorePumpStatus();
		#endregion

	}
}
