/*
 * Declares an empty ResourceConfig class with only a parameterless constructor.
 */
using DRASATOR.LevelControlLib;

namespace DRASATOR.LCB
{
    public class ResourceConfig
    {
        public ResourceConfig() {}
    }
}
