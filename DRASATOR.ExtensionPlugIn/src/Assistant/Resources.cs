namespace DRASATOR.ExtensionPlugIn.Assistant
{
    /// <summary>
    /// The assistant's images: the plug-in's own resources.
    /// </summary>
    internal static class Resources
    {
        internal static System.Drawing.Bitmap drasator_logo => ExtensionPlugIn.Resources.drasator_logo;
    }
}
