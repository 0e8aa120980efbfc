/*
 * Outcome codes for authorizing a transaction with a TAN; OK is zero.
 */
namespace DRASATOR.BusinessModel.Cloud
{
  public enum AuthorizationResult
  {
    OK = 0,
    TransactionListNumberNotFound = 1,
    InvalidTan = 2,
    TanAlreadyUsed = 3,
  }
}
