/*
 * Declares an empty public class with no members, state or behavior.
 */
namespace DRASATOR.PD20E
{
    public class ResourceConfig
    {
    }
}
