/*
 * Defines an empty public class with only a parameterless constructor.
 */
using System.Reflection.Emit;
using System.Resources;

namespace DRASATOR.PM
{
    public class ResourceConfig
        {
            public ResourceConfig()
            {
            }
        }
}
