using System;
using System.Threading;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace Quanevel.PlugInHelper
{
    /// <summary>
    /// Handels the retrievement of strings from *.resx files
    /// </summary>
    public class LocalisationManager
    {
        #region private constructor

        /// <summary>
        /// Private so the class is used only through its static members.
        /// </summary>
        private LocalisationManager()
        {
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets the current cultur configured for the current thread
        /// </summary>
        private static CultureInfo CurrentCulture
        {
            // Uses the UI culture of the calling thread, so the same ID can give different text on
            // different threads.
            get { return Thread.CurrentThread.CurrentUICulture; }
        }

        /// <summary>
        /// Returns or sets the resources location
        /// </summary>
        public static string ResourcesPath
        {
            get { return mResourcesPath; }
            set { mResourcesPath = value; }
        }
        #endregion

        #region eventhandlers & public methods

        /// <summary>
        /// Returns a localised version of a given resourceID  
        /// </summary>
        public static string GetResString(string resourceID)
        {
            string resourceString = "";

            // Any failure is turned into a returned message, so callers cannot tell an error text
            // from a real resource string.
            try
            {
                // ResourcesPath must be set before any lookup; while it is still empty every call
                // returns this message instead of text.
                if (mResourcesPath.Length == 0)
                    throw new Exception("No resource path specified!");

                // get assembly of calling method
                Assembly assembly = Assembly.GetCallingAssembly();

                // get resource manager for resource file '<ns.of.calling.assembly>.<file>'
                ResourceManager manager = new ResourceManager(mResourcesPath, assembly);
                if (manager == null)
                    throw new Exception(string.Format("Can't build resource manager of resources located at '{0}'!", mResourcesPath));

                // the resource set of resources are configured culture
                ResourceSet resSet = manager.GetResourceSet(CurrentCulture, true, true);
                if(resSet == null)
                    throw new Exception("Can't find resource set of culture with LCID: " + CurrentCulture.LCID + " (" + CurrentCulture.DisplayName + ")");

                // get resource string with given id
                resourceString = resSet.GetString(resourceID);
                // An entry that exists but holds an empty string is treated the same as a missing
                // ID.
                if(resourceString == null || resourceString.Length == 0)
                    throw new Exception(string.Format("Resource-ID '{0}' not found in resources '{1}!",resourceID, mResourcesPath));

                // Turns each literal backslash-n pair stored in the resource text into a CR LF
                // line break, so "a\nb" becomes "a", CR LF, "b".
                resourceString = resourceString.Replace( @"\n", '\r'.ToString() + '\n'.ToString() );
            }
            catch (Exception e)
            {
                // return error message
                return e.Message;
            }

            return resourceString;
        }
        #endregion

        #region private data

        private static string mResourcesPath = "";

        #endregion
    }
}
