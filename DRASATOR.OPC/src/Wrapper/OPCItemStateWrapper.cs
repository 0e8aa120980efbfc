/*
 * Declares an empty wrapper class with only a parameterless constructor.
 */
using OPC.Data;

namespace DRASATOR.OPC.Wrapper
{
    public class OPCItemStateWrapper
    {
        public OPCItemStateWrapper()
        {
        }
    }
}
