/*
 * Declares a class with no members beyond an empty constructor.
 */
namespace DRASATOR.PumpControlLib
{
    public class ResourceConfig
    {
        public ResourceConfig()
        {
        }
    }
}
