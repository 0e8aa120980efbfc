/*
 * Lists numeric function identifiers, with Login at 1001 and MaxId at 2000.
 */
namespace DRASATOR.HartLib
{
    public enum FunctionIds
    {
        Login = 1001,
        MaxId = 2000
    }
}
