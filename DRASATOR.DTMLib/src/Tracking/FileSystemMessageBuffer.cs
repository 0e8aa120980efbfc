/*
 * Stores messages as files in one directory and sends them later, oldest first. QueueMessageAsync
 * has the subclass write each message to a ".tmp" file, renames it, then starts a send pass. A
 * timer also starts a pass once per period. Each pass deletes the oldest files beyond
 * MaximumMessageCount, then hands each remaining file to SendMessageAsync, deleting it only on
 * success. The task field mSendPendingMessagesTask is shared, so a new pass starts only after the
 * stored one has completed.
 */
namespace DRASATOR.DTMLib.Tracking
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Threading.Tasks;
    using Ixmetia.DTMKit.Engine;

    public abstract class FileSystemMessageBuffer<T> : IMessageBuffer<T>, IDisposable
    {
        public int MaximumMessageCount { get; set; } = 100;

        protected FileSystemMessageBuffer(ILogging logging, string path, TimeSpan period)
        {
            if (logging == null)
                throw new ArgumentNullException(nameof(logging));
            if (path == null)
                throw new ArgumentNullException(nameof(path));
            mLogging = logging;
            mPath = path;
            Directory.CreateDirectory(path);
            // The first tick comes after one period, then one every period; the returned task is
            // discarded.
            mTimer = new Timer(_ => SendPendingMessagesAsync(), null, period, period);
        }

        public Task SendPendingMessagesAsync()
        {
            // While a pass is still running, callers get that same task instead of starting a
            // second pass.
            if (mSendPendingMessagesTask.IsCompleted)
                mSendPendingMessagesTask = SendPendingMessagesAsyncCore();
            return mSendPendingMessagesTask;
        }

        protected abstract Task SaveMessageAsync(T message, string filename);

        protected abstract Task<bool> SendMessageAsync(string filename);

        private async Task SendAndDeleteMessageAsync(string filename)
        {
            // A false result leaves the file on disk so a later pass retries it.
            if (await SendMessageAsync(filename))
                File.Delete(filename);
        }

        private async Task SendPendingMessagesAsyncCore()
        {
            try
            {
                // take the oldest messages
                var messageFileNames = Directory.GetFiles(mPath, "*.*")
                    .Where(fileName => !fileName.EndsWith("tmp"))
                    .OrderBy(fileName => File.GetCreationTime(fileName))
                    .ToList();
                // if there are too many messages, delete the older ones to satisfy maximum
                var extraMessageCount = Math.Max(0, messageFileNames.Count - MaximumMessageCount);
                // Example: with 103 files and a maximum of 100, files 0–2 are deleted and files
                // 3–102 are sent; with 50 files, Math.Max gives 0 and nothing is deleted.
                for (var i = 0; i < extraMessageCount; i++)
                    File.Delete(messageFileNames[i]);
                // and then try to send them in order
                for (var i = extraMessageCount; i < messageFileNames.Count; i++)
                    await SendAndDeleteMessageAsync(messageFileNames[i]);
            }
            catch (Exception ex)
            {
                mLogging.LogError("SendPendingMessagesAsyncCore failed", ex);
                throw;
            }
        }

        public async Task QueueMessageAsync(T message)
        {
            try
            {
                // The hex timestamp plus a GUID gives distinct names even within one clock tick,
                // and the name has no extension, so ChangeExtension just appends ".tmp".
                var filenameBase = DateTime.Now.ToBinary().ToString("x", System.Globalization.CultureInfo.InvariantCulture) + "-" + Guid.NewGuid().ToString("N");
                var fullPath = Path.Combine(mPath, filenameBase);
                var tempPath = Path.ChangeExtension(fullPath, ".tmp");
                await SaveMessageAsync(message, tempPath).ConfigureAwait(false);
                // Renaming after the save means a send pass only sees complete files.
                File.Move(tempPath, fullPath);
                // The pass is started but not awaited, so the send does not delay or fail this
                // call.
                var t = SendPendingMessagesAsync();
            }
            catch (Exception ex)
            {
                mLogging.LogError("QueueMessageAsync failed", ex);
                throw;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
                mTimer?.Dispose();
        }

        readonly string mPath;
        readonly Timer mTimer;
        readonly ILogging mLogging;
        /// <summary>
        /// Starts completed so that the first call begins a pass.
        /// </summary>
        Task mSendPendingMessagesTask = Task.CompletedTask;
    }
}
