/*
 * Holds the outcome of a TAN authorization reply, set once in the constructor and exposed through
 * getter-only properties. The time and the index are nullable so that a reply without them can
 * still be represented.
 */
using System;

namespace DRASATOR.BusinessModel.Cloud
{
  public class AuthorizationResponse
  {
    public AuthorizationResponse(AuthorizationResult result, string transactionListNumber, string tan, DateTimeOffset? executionTime, int? nextUnusedIndex)
    {
      Result = result;
      TransactionListNumber = transactionListNumber;
      Tan = tan;
      ExecutionTime = executionTime;
      NextUnusedIndex = nextUnusedIndex;
    }

    public AuthorizationResult Result { get; }

    /// <summary>
    /// Null when the reply carried no ExecutionTime element.
    /// </summary>
    public DateTimeOffset? ExecutionTime { get; }

    public int? NextUnusedIndex { get; }

    public string Tan { get; }

    public string TransactionListNumber { get; }
  }
}
