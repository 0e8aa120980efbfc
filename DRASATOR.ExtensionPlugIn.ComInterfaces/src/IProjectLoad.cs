/*
 * COM-visible contract with a single setter that tells the implementer whether reassigning
 * channels is allowed.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces
{
    [ComVisible(true)]
    [Guid("8A992921-07AB-49C0-BF85-193545801F5B")]
    public interface IProjectLoad
    {
        void SetReassignChannelAllowed(bool reassignChannelAllowed);
    }
}
