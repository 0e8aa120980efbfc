using System;

namespace DRASATOR.ExtensionPlugIn.UpdateCheck
{
    /// <summary>
    /// Provides access to the current version of the installed setup.
    /// </summary>
    public interface ICurrentSetupVersion
    {
        /// <summary>
        /// Version of the setup that is installed now.
        /// </summary>
        Version Version { get; }
    }
}
