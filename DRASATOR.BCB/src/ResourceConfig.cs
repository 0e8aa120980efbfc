/*
 * Declares an empty class that has only a default constructor.
 */
namespace DRASATOR.BCB
{
    public class ResourceConfig
    {
        public ResourceConfig()
        {
        }
    }
}
