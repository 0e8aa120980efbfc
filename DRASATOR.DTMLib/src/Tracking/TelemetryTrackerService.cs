/*
 * Provides one process-wide telemetry tracker through a lazily created singleton. The constructor
 * reads the tracking switch from the registry once. It creates a message buffer that caches
 * messages in the user's application-data folder and builds its cloud client on demand through
 * CreateCloudClient. The cloud tracker is wrapped in a decorator that asks IsTrackingEnabled, and
 * that answer is fixed for the life of the process.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using DRASATOR.BusinessModel.Cloud;
using DRASATOR.BusinessModel.Tracking;
using DRASATOR.BusinessModel.Tracking.Windows;
using DRASATOR.IDTMLib.Tracking;
using log4net;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.DTMLib.Tracking
{
    public class TelemetryTrackerService : ITelemetryTrackerService
    {
        private readonly ILogging mLogging;
        private readonly ITelemetryTracker mTelemetryTracker;
        /// <summary>
        /// Read once in the constructor, so a registry change takes effect only in a new process.
        /// </summary>
        private readonly bool mIsDataTrackingEnabled;
        /// <summary>
        /// Created on first use by CreateCloudClient and reused after that; it is guarded by mLock.
        /// </summary>
        private HttpCloudClient mHttpCloudClient;

        private readonly object mLock;
        private static readonly Uri CloudClientBaseUri = new Uri("https://collaboration.example/");

        /// <summary>
        /// Lazy's default thread-safety mode runs the constructor at most once, even when the first
        /// reads of Instance happen concurrently. An exception thrown by the constructor is cached
        /// and rethrown on every later read.
        /// </summary>
        private static readonly Lazy<TelemetryTrackerService> mInstanceLazy = new Lazy<TelemetryTrackerService>(() => new TelemetryTrackerService());

        public static TelemetryTrackerService Instance => mInstanceLazy.Value;

        private bool IsTrackingEnabled()
        {
            return mIsDataTrackingEnabled;
        }

        private TelemetryTrackerService()
        {
            mLogging = new Logging();

            const int defaultValue = 0;
            // Only a DWORD value of 0 turns tracking off. A missing value yields the default 1, a
            // missing key yields null, and a non-integer value fails the int? cast and becomes
            // null. Since null != 0, all three cases leave tracking enabled.
            mIsDataTrackingEnabled = Microsoft.Win32.Registry.GetValue(@"HKEY_LOCAL_MACHINE\Software\DRASATOR\ServiceTool", "DataTrackingEnabled", 1) as int? != defaultValue;
            mLock = new object();

            ApplicationInfo applicationInfo = new WindowsApplicationInfo();
            IGeolocationProvider geolocationProvider = new WindowsGeolocationProvider();
            
            // CreateCloudClient is passed as a factory, so no HTTP client exists until the buffer
            // asks for one.
            TelemetryMessageBuffer messageBuffer = new TelemetryMessageBuffer(
                mLogging,
                GetMessageCachePath(),
                TimeSpan.FromSeconds(10),
                CreateCloudClient);

            mTelemetryTracker = new TelemetryTrackerTrackingEnabledDecorator(
                new CloudTelemetryTracker(applicationInfo, messageBuffer, geolocationProvider),
                IsTrackingEnabled);
        }

        [SuppressMessage("ReSharper", "InvertIf")]
        public ITelemetryTracker GetTelemetryTracker()
        {
            return mTelemetryTracker;
        }

        /// <summary>
        /// Runs during construction, so a failure to create the directory makes Instance throw.
        /// </summary>
        private static string GetMessageCachePath()
        {
            const Environment.SpecialFolder applicationDataFolder = Environment.SpecialFolder.ApplicationData;

            string directoryPath = Path.Combine(Environment.GetFolderPath(applicationDataFolder), "DRASATOR", "ServiceTool", "Telemetry");
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(directoryPath);

            return directoryPath;
        }

        private ICloudClient CreateCloudClient()
        {
            // The lock makes concurrent factory calls share a single client: the first call
            // creates it and later calls return the same instance.
            lock (mLock)
            {
                mHttpCloudClient = mHttpCloudClient ?? new HttpCloudClient(
                                       mLogging,
                                       CloudClientBaseUri,
                                       HttpCloudClientSettings.Default);
                return mHttpCloudClient;
            }
        }

        /// <summary>
        /// Forwards errors and info to the log4net logger named "TelemetryTracking". The FDT
        /// logging methods throw NotSupportedException, so only LogError and LogInfo can be called
        /// on it.
        /// </summary>
        private class Logging : ILogging
        {
            private readonly ILog mLog;

            public Logging()
            {
                mLog = LogManager.GetLogger("TelemetryTracking");
            }

            public void LogError(string errorMessage)
            {
                mLog.Error(errorMessage);
            }

            public void LogError(string errorMessage, Exception exc)
            {
                mLog.Error(errorMessage, exc);
            }

            public void LogFdtError(string errorMessage, Exception exc)
            {
                throw new NotSupportedException();
            }

            public void LogFdtError(string errorMessage)
            {
                throw new NotSupportedException();
            }

            public void LogFdtInfo(string info)
            {
                throw new NotSupportedException();
            }

            public void LogInfo(string info)
            {
                mLog.Info(info);
            }
        }
    }
}
