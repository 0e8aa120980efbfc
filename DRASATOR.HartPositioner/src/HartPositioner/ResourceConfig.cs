/*
 * Declares a class with no fields and one public constructor that does nothing.
 */
namespace DRASATOR.HartPositioner
{
    public class ResourceConfig
    {
        public ResourceConfig()
        {
        }
    }
}
