using System;
using System.IO;
using Ixmetia.DTMKit.Trace;

using log4net.Config;
using log4net.Appender;
using log4net.Repository.Hierarchy;

namespace Ixmetia.DTMKit.Trace
{
    /// <summary>
    /// Wraps the configuration part of the OIP Trace Solution.
    /// </summary>
    
    public class Config
    {
        private static string mXmlConfigFilePath = "";

        /// <summary>
        /// Gets or sets the XML configuration file.
        /// </summary>
        public static string XmlConfigurationFile
        {
            get
            {
                return mXmlConfigFilePath;
            }

            // Setting a path configures log4net at once; null falls back to the basic debug
            // appender.
            set
            {
                mXmlConfigFilePath = value;

                if (mXmlConfigFilePath != null)
                {
                    ConfigLog4Net(new FileInfo(mXmlConfigFilePath));
                }
                else
                {
                    BasicConfig();
                }
            }
        }

            


        /// <summary>
        /// Configures the Log4Net interface.
        /// </summary>
        /// <param name="configFile">Specifies the configuration file.</param>
        private static void ConfigLog4Net(FileInfo configFile)
        {
            // A missing file also falls back to the basic configuration instead of failing.
            if (configFile.Exists)
            {

                XmlConfig(configFile);
            }
            else
            {
                BasicConfig();
            }
        }


        /// <summary>
        /// Does the basic configurations in order to connect with Logger.
        /// </summary>
        private static void BasicConfig()
        {
            DebugAppender da = new DebugAppender();
            // Pattern gives elapsed milliseconds, thread, level, logger, context and message, one
            // line each.
            log4net.Layout.PatternLayout layout = new log4net.Layout.PatternLayout("%r [%t] %p %c %x - %m%n");
            da.Layout = layout;
            log4net.Config.BasicConfigurator.Configure(da);
        }


        /// <summary>
        /// Sets the XML configuration for the Log4Net interface. 
        /// </summary>
        /// <param name="xmlConfigFile">Specifies the XML configuration file.</param>
        private static void XmlConfig(FileInfo xmlConfigFile)
        {
            try
            {
                // Watches the file, so later edits reload the configuration while the process
                // runs.
                XmlConfigurator.ConfigureAndWatch(xmlConfigFile);
            }
            catch(Exception)
            {
                BasicConfig();
            }
        }
    }
}
