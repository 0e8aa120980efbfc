/*
 * Holds the failure count announced by the device separately from the list of decoded Failure
 * values, because records that failed to read are never added. Lookups go by Id or by zero-based
 * list position.
 */
using System;
using System.Collections;

namespace DRASATOR.CommDTM.PumpControl.Communication.ModbusCommands
{
	public class FailuresInfo
	{
		private ushort mNumberOfFailures;
		private ArrayList mFailures = new ArrayList();

		public FailuresInfo()
		{
		}

		public UInt16 NumberOfFailures
		{
			get { return mNumberOfFailures; }
			set { mNumberOfFailures = value; }
		}

		public Failure[] Failures
		{
			get
			{
				if (mFailures.Count > 0)
				{
					// Returns a new array copy; the empty branch returns an empty array, never
					// null.
					return (Failure[])mFailures.ToArray(typeof(Failure));
				}
				else
				{
					return new Failure[]{};
				}
			}
		}

		public void AddFailure(Failure failure)
		{
			mFailures.Add(failure);
		}

		public Failure GetFailureById(UInt32 failureId)
		{
			foreach (Failure failure in mFailures)
			{
				if (failure.Id == failureId)
				{
					return failure;
				}
			}

			// An Id that is not found yields a default Failure with every field zero rather than
			// an error.
			return new Failure();
		}

		public bool CheckFailureIndexExists(uint index)
		{
			if (index >= 0 && index < mFailures.Count)
			{
				return true;
			}
			return false;
		}

		public Failure GetFailureByIndex(uint index)
		{
			return (Failure)mFailures[(int)index];
		}
	}
}
