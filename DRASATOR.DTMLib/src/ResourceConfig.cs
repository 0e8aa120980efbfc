/*
 * Declares an empty class with no members and no behavior.
 */
namespace DRASATOR.DTMLib
{
    public class ResourceConfig
    {
    }
}
