namespace DRASATOR.DTMLib.OCX.TrendViewer.Logging
{
    using System;
    using System.IO;
    using Ixmetia.DTMKit.Engine;

    /// <summary>
    /// Logger class for incoming data from drives
    /// </summary>
    public class TrendDataLogger
    {
        /// <summary>
        /// Null whenever no file is open; writes are skipped then.
        /// </summary>
        private StreamWriter mLoggerStream;
        private readonly Kernel mKernel;
        /// <summary>
        /// Dots replace colons in the time so the stamp can appear in a Windows file name.
        /// </summary>
        private const string DATE_TIME_FORMAT = "yyyy-MM-dd HH.mm.ss";
        private readonly DirectoryInfo mDirectoryInfo;

        /// <summary>
        /// Get the flag if the file is empty
        /// </summary>
        public bool FileIsEmpty { get; private set; }

        /// <summary>
        /// Is set with the custom filename
        /// </summary>
        private string LogFileName { get; set; }

        /// <summary>
        /// Max filesize for a file
        /// </summary>
        private long MaxFileSize { get; set; }

        public TrendDataLogger(DirectoryInfo directoryInfo, Kernel kernel)
        {
            mKernel = kernel;
            mDirectoryInfo = directoryInfo;
            FileIsEmpty = true;
        }

        /// <summary>
        /// Opens a new log file with a fixed name and additionally with the current timestamp to create a new log file
        /// Parameter Filename is used as prefix for the log file name
        /// </summary>
        /// <param name="fileName">The name of the log file</param>
        /// <param name="maxFileSize">maximum file size for log file</param>
        public void OpenDataFile(string fileName, long maxFileSize)
        {
            try
            {
                // Closing without CloseDataFile leaves FileIsEmpty unchanged.
                mLoggerStream?.Close();

                //Add current timestamp to log file name
                LogFileName = fileName;
                MaxFileSize = maxFileSize;
                var currentDateTime = DateTime.Now;
                // For example, prefix "Drive" gives "Drive 2020-01-31 14.05.09.csv"; two opens in
                // the same second append to the same file.
                var logFileName = Path.Combine(mDirectoryInfo.FullName, LogFileName + " " +
                    currentDateTime.ToString(DATE_TIME_FORMAT) + ".csv");
                // AutoFlush keeps BaseStream.Length current, which the size check in WriteDataFile
                // relies on.
                mLoggerStream = new StreamWriter(logFileName, true) { AutoFlush = true };
            }
            catch (Exception ex)
            {
                // On failure the stream is left null, so later writes do nothing until the file is
                // opened again.
                CloseLoggerStream();
                LogException("Error on open datalogger file of trendviewer!", ex);
            }
        }

        /// <summary>
        /// Close the log file
        /// </summary>
        public void CloseDataFile()
        {
            try
            {
                if (mLoggerStream != null)
                {
                    mLoggerStream.Close();
                    mLoggerStream = null;
                    // Set only when a stream was actually closed.
                    FileIsEmpty = true;
                }
            }
            catch (Exception ex)
            {
                LogException("Error on close datalogger file of trendviewer!", ex);
            }
        }

        /// <summary>
        ///  Writes data to log file
        /// </summary>
        public void WriteDataFile(string message)
        {
            try
            {
                if (mLoggerStream != null)
                {
                    mLoggerStream.WriteLine(message);
                    FileIsEmpty = false;
                    // A limit of zero or less turns roll-over off, so the file grows without
                    // bound.
                    if (MaxFileSize > 0)
                    {
                        // The limit is given in MiB; for example 5 gives 5,242,880 bytes.
                        var fileSize = MaxFileSize * (1024L * 1024L);
                        // Checked after the write, so a file can end up one line over the limit.
                        if (mLoggerStream.BaseStream.Length >= fileSize)
                        {
                            CloseDataFile();
                            // The new file gets a new time stamp; within the same second it
                            // reopens the file just closed.
                            OpenDataFile(LogFileName, MaxFileSize);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Any write error closes the file, so logging stops until OpenDataFile is called
                // again.
                CloseLoggerStream();
                LogException("Error on write datalogger file of trendviewer!", ex);
            }
        }

        private void CloseLoggerStream()
        {
            this.CloseDataFile();
        }

        /// <summary>
        /// Logs exceptions over the global kernel interface
        /// </summary>
        private void LogException(string message, Exception ex)
        {
            // Without a kernel, errors are ignored silently.
            if (mKernel != null)
            {
                mKernel.OnError(message, ex);
            }
        }
    }
}
