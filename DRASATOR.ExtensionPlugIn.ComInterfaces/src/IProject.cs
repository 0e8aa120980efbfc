/*
 * COM-visible project handle that saves either in place or under a given file name, and returns a
 * bool result for each.
 */
using System.Runtime.InteropServices;

namespace DRASATOR.ExtensionPlugIn.ComInterfaces
{
    [ComVisible(true)]
    [Guid("BC190CA6-BE56-41F1-A543-53FCC6DEBB4F")]
    public interface IProject
    {
        bool Save();
        bool SaveByName(string projectFile);
    }
}
