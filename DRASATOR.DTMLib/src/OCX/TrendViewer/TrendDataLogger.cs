/*
 * Appends text lines to a CSV file in a given folder, named from a base name plus the time the
 * file was opened. Once the file reaches a size limit in megabytes, it starts a new timestamped
 * file. OpenDataFile must come before WriteDataFile; without an open stream, writes and
 * ContinueLogIntoFile do nothing. Any I/O failure closes the stream and is reported through the
 * Kernel's OnError when a Kernel was given.
 */
using System;
using System.IO;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.DTMLib.OCX.TrendViewer
{
    public class TrendDataLogger
    {
        private StreamWriter mLoggerStream;

        private readonly Kernel mKernel;

        private const string DATE_TIME_FORMAT = "yyyy-MM-dd HH.mm.ss";
        private DirectoryInfo mDirectoryInfo;
        private DateTime mTimeStamp;

        public DirectoryInfo ProjectFolder { get { return mDirectoryInfo; } }
        public bool FileIsEmpty { get; private set; }
        public DateTime TimeStamp { get { return this.mTimeStamp; } }
        public string PictureFilePath
        {
            get
            {
                // Uses the current time on every read, not TimeStamp, so two reads in different
                // seconds give different names. The format uses dots because colons are not
                // allowed in Windows file names.
                return Path.Combine(mDirectoryInfo.FullName, mKernel.DeviceName + " " + DateTime.Now.ToString(DATE_TIME_FORMAT) + ".bmp");
            }
        }

        private string LogFileName { get; set; }
        private long MaxFileSize { get; set; }

        public TrendDataLogger(DirectoryInfo directoryInfo, Kernel kernel)
        {
            this.mKernel = kernel;
            this.mDirectoryInfo = directoryInfo;
            this.FileIsEmpty = true;
        }

        public void OpenDataFile(string fileName, long maxFileSize)
        {
            try
            {
                if (mLoggerStream != null)
                    mLoggerStream.Close();

                this.LogFileName = fileName;
                this.MaxFileSize = maxFileSize;
                mTimeStamp = DateTime.Now;

                // Opens in append mode: reopening with the same base name within the same second
                // continues the existing file instead of creating a new one.
                mLoggerStream = new StreamWriter(Path.Combine(mDirectoryInfo.FullName, LogFileName + " " + mTimeStamp.ToString(DATE_TIME_FORMAT) + ".csv"), true);
            }
            catch (Exception ex)
            {
                // Leaves mLoggerStream null, so later writes are skipped until the next successful
                // open.
                CloseLoggerStream();
                this.LogException("Error on open datalogger file of trendviewer!", ex);
            }
        }

        /// <summary>
        /// Continue log into actually opened logger stream.
        /// - Updates timestamp of actual logger stream for new save path for logged pictures.
        /// </summary>
        public void ContinueLogIntoFile()
        {
            if (mLoggerStream != null)
            {
                this.mTimeStamp = DateTime.Now;
            }
        }

        public void CloseDataFile()
        {
            try
            {
                if (mLoggerStream != null)
                {
                    mLoggerStream.Close();
                    mLoggerStream = null;
                    this.FileIsEmpty = true;
                }
            }
            catch (Exception ex)
            {
                this.LogException("Error on close datalogger file of trendviewer!", ex);
            }
        }

        public void WriteDataFile(string message)
        {
            try
            {
                if (mLoggerStream != null)
                {
                    mLoggerStream.WriteLine(message);
                    this.FileIsEmpty = false;

                    // A limit of 0 or less disables rollover; a limit of 5 means 5*1024*1024 =
                    // 5242880 bytes. BaseStream.Length counts only what the writer has already
                    // flushed to the file.
                    if (this.MaxFileSize > 0 && mLoggerStream.BaseStream.Length >= (this.MaxFileSize * 1024 * 1024))
                    {
                        CloseDataFile();
                        // The reopened file gets a new timestamp. CloseDataFile has reset
                        // FileIsEmpty to true, even though the line just written went to the old
                        // file.
                        OpenDataFile(this.LogFileName, this.MaxFileSize);
                    }
                }
            }
            catch (Exception ex)
            {
                CloseLoggerStream();
                this.LogException("Error on write datalogger file of trendviewer!", ex);
            }
        }

        private void CloseLoggerStream()
        {
            this.CloseDataFile();
        }

        /// <summary>
        /// Errors are dropped without notice when no Kernel was supplied.
        /// </summary>
        private void LogException(string message, Exception ex)
        {
            if (mKernel != null)
            {
                mKernel.OnError(message, ex);
            }
        }
    }
}
