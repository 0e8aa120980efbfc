/*
 * Holds static plug-in settings and lazily created shared resources: the plug-in's install
 * directory, the Data paths built from it, a manufacturer icon and three log4net loggers. The
 * directory is found once and cached. Every other path, and so log4net.xml and logo.ico, is
 * resolved relative to it. Each logger getter sets up log4net before returning, so log4net is
 * configured however logging is first reached.
 */
using log4net;
using Quanevel.PlugInHelper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;

namespace DRASATOR.ExtensionPlugIn
{
    public class Configurations
    {
        public static bool DoAutomaticScanAfterQuanevelStart { get; set; }
        public static bool StopAutomaticScanAfterFirstDetectedDevice { get; set; } = false;
        public static string DefaultCOMPort { get; set; }
        /// <summary>
        /// The private setter fixes the dictionary instance, but callers can still add and remove
        /// entries.
        /// </summary>
        public static Dictionary<string, string> COMPorts { get; private set; } = new Dictionary<string, string>();
        private static ILog mIOLogger;
        private static ILog mScanLogger;
        private static ILog mExtensionPlugInLogger;
        private static bool mIsLog4netConfigured = false;
        private static Icon mManufacturerIcon;
        private static string mExtensionPlugInDLLDirectoryName;

        public static string ExtensionPlugInDLLDirectoryName
        {
            get 
            {
                // The directory comes from whichever assembly first calls this getter and is then
                // cached for every later caller.
                if(mExtensionPlugInDLLDirectoryName == null)
                {
                    FileInfo fileInfo = new FileInfo(new Uri(Assembly.GetCallingAssembly().CodeBase).LocalPath);
                    mExtensionPlugInDLLDirectoryName = fileInfo.DirectoryName;
                }
                return mExtensionPlugInDLLDirectoryName;
            }
        }

        public static string ExtensionPlugInDataPath
        {
            // For the directory "C:\P\Ext" this gives "C:\P\Ext\Data", where log4net.xml is read.
            get { return Path.Combine(ExtensionPlugInDLLDirectoryName, @"Data"); }
        }

        public static string CommDTMDataPath
        {
            get
            {
                // Points to the Data folder next to the plug-in directory's parent, shared with
                // the Comm DTM. For "C:\P\Ext", this is "C:\P\Ext\..\Data".
                return Path.Combine(ExtensionPlugInDLLDirectoryName, @"..\Data");
            }
        }

        /// <summary>
        /// Localisation resources are read from the Data folder shared with the Comm DTM, not from
        /// the plug-in's own Data folder.
        /// </summary>
        public static string GetLocalizationPath()
        {
            return CommDTMDataPath;
        }

        public static Icon ManufacturerIcon
        {
            get
            {
                if (mManufacturerIcon == null)
                {
                    var filePath = Path.Combine(Configurations.CommDTMDataPath, "logo.ico");
                    // If the file is missing the property stays null and the file check runs again
                    // on every access.
                    if (File.Exists(filePath))
                    {
                        mManufacturerIcon = new Icon(filePath);
                    }
                }
                return mManufacturerIcon;
            }
        }
        /// <summary>
        /// The constructor is private, so no instances can be made and every member is reached
        /// statically.
        /// </summary>
        private Configurations()
        {
        }

        public static ILog IOLogger
        {
            get
            {
                // log4net is configured lazily on first use by whichever logger is requested
                // first. ConfigureAndWatch reloads log4net.xml when it changes.
                if (!mIsLog4netConfigured)
                {
                    ConfigureLog4Net();
                }
                if (mIOLogger == null)
                {
                    // The name selects the matching logger entry in log4net.xml. A name with no
                    // entry falls back to the root logger's settings.
                    mIOLogger = LogManager.GetLogger("ExtensionPlugIn-IOResults");
                }
                return mIOLogger;
            }
        }
        
        public static ILog ScanLogger
        {
            get
            {
                if (!mIsLog4netConfigured)
                {
                    ConfigureLog4Net();
                }
                if (mScanLogger == null)
                {
                    mScanLogger = LogManager.GetLogger("AutomaticScan");
                }
                return mScanLogger;
            }
        }

        public static ILog ExtensionPlugInLogger
        {
            get
            {
                if (!mIsLog4netConfigured)
                {
                    ConfigureLog4Net();
                }
                if (mExtensionPlugInLogger == null)
                {
                    mExtensionPlugInLogger = LogManager.GetLogger("ExtensionPlugIn");
                }
                return mExtensionPlugInLogger;
            }
        }

        private static void ConfigureLog4Net()
        {
            log4net.Config.XmlConfigurator.ConfigureAndWatch(new System.IO.FileInfo(System.IO.Path.Combine(ExtensionPlugInDataPath, "log4net.xml")));
            // The flag is set before ExtensionPlugInLogger is read on the next line. Otherwise
            // that getter would call ConfigureLog4Net again and recurse without end.
            mIsLog4netConfigured = true;
            // Hands the plug-in logger to the helper library, so its messages go to the same
            // log4net logger.
            PlugInHelper.Logger = ExtensionPlugInLogger;
        }
    }
}
