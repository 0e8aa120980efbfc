/*
 * Immutable result of a TAN authorization check, filled once through the constructor.
 * ExecutionTime and NextUnusedIndex are nullable because the parsed response XML may omit them.
 */
using System;

namespace DRASATOR.DTMLib.Tracking.Cloud
{
	public class AuthorizationResponse
	{
		public AuthorizationResponse( AuthorizationResult result, string transactionListNumber, string tan,
			DateTimeOffset? executionTime, int? nextUnusedIndex )
		{
			Result = result;
			TransactionListNumber = transactionListNumber;
			Tan = tan;
			ExecutionTime = executionTime;
			NextUnusedIndex = nextUnusedIndex;
		}

		public AuthorizationResult Result { get; }

		public DateTimeOffset? ExecutionTime { get; }

		public int? NextUnusedIndex { get; }

		public string Tan { get; }

		public string TransactionListNumber { get; }
	}
}
