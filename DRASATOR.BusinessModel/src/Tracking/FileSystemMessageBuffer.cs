/*
 * Stores each queued message as a file in one directory and later sends the stored files oldest
 * first, deleting each file once its send succeeds. Subclasses write a message to a file in
 * SaveMessageAsync and send one file in SendMessageAsync. A timer and every call to
 * QueueMessageAsync start a send pass. Passes are serialized through a shared task guarded by a
 * lock, so a call made during a running pass gets that pass back instead of starting another.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.BusinessModel.Tracking
{
    public abstract class FileSystemMessageBuffer<T> : IMessageBuffer<T>, IDisposable
    {
        /// <summary>
        /// The directory holds one file per pending message, and names ending in tmp mark files
        /// that are still being written.
        /// </summary>
        private readonly string mPath;
        private readonly Timer mTimer;
        private readonly ILogging mLogging;

        /// <summary>
        /// A pass deletes the oldest files beyond this cap without sending them; with 105 files and
        /// the default of 100, the 5 oldest are dropped.
        /// </summary>
        public int MaximumMessageCount { get; set; } = 100;

        protected abstract Task SaveMessageAsync(T message, string filename);

        /// <summary>
        /// Sends the message from the specified file.
        /// </summary>
        /// <param name="filename">The name of the file containing the message.</param>
        /// <returns>true if the message was successfully send; otherwise, false</returns>
        protected abstract Task<bool> SendMessageAsync(string filename);

        /// <summary>
        /// Starts as a completed task so the first call begins a pass, and it is read and replaced
        /// only under mLockObject.
        /// </summary>
        private Task mSendPendingMessagesTask = Task.CompletedTask;
        private readonly object mLockObject = new object();

        protected FileSystemMessageBuffer(ILogging logging, string path, TimeSpan period)
        {
            mLogging = logging ?? throw new ArgumentNullException(nameof(logging));
            mPath = path ?? throw new ArgumentNullException(nameof(path));

            Directory.CreateDirectory(path);
            // Each tick, first after one period and then every period, starts a pass the same way
            // a manual call does.
            mTimer = new Timer(_ => SendPendingMessagesAsync(), null, period, period);
        }

        public Task SendPendingMessagesAsync()
        {
            lock (mLockObject)
            {
                // While a pass is still running, callers get the same task, so no file is sent by
                // two passes at once.
                if (mSendPendingMessagesTask.IsCompleted)
                {
                    mSendPendingMessagesTask = SendPendingMessagesAsyncCore();
                }
            }
            return mSendPendingMessagesTask;
        }

        private async Task SendAndDeleteMessageAsync(string filename)
        {
            // A false result leaves the file in place so a later pass tries it again.
            if (await SendMessageAsync(filename))
            {
                File.Delete(filename);
            }
        }

        private async Task SendPendingMessagesAsyncCore()
        {
            try
            {
                // Files still being written by QueueMessageAsync end in tmp and are skipped, and
                // the rest are ordered by creation time, oldest first.
                var messageFileNames = Directory.GetFiles(mPath, "*.*")
                    .Where(fileName => !fileName.EndsWith("tmp"))
                    .OrderBy(fileName => File.GetCreationTime(fileName))
                    .ToList();

                int deleteCount = Math.Max(0, messageFileNames.Count - MaximumMessageCount);
                for (int i = 0; i < deleteCount; i++)
                {
                    File.Delete(messageFileNames[i]);
                }

                // Sends run one after another; an exception stops the pass, is logged and
                // rethrown, and the unsent files stay for the next pass.
                for (int i = deleteCount; i < messageFileNames.Count; i++)
                {
                    await SendAndDeleteMessageAsync(messageFileNames[i]);
                }
            }
            catch (Exception exception)
            {
                mLogging.LogError("SendPendingMessagesAsyncCore failed", exception);
                throw;
            }
        }

        public async Task QueueMessageAsync(T message)
        {
            try
            {
                // The name is the current local time as hex plus a unique suffix, with no
                // extension, so the tmp filter never drops it.
                var filename = DateTime.Now.ToBinary().ToString("x", CultureInfo.InvariantCulture)
                    + "_" + Guid.NewGuid().ToString("N");
                var fullPath = Path.Combine(mPath, filename);
                // The message is written under a .tmp name and only then moved to its final name,
                // so a pass never picks up a half-written file.
                var tempPath = Path.ChangeExtension(fullPath, ".tmp");
                await SaveMessageAsync(message, tempPath).ConfigureAwait(false);
                File.Move(tempPath, fullPath);
                // This starts a pass and returns without waiting for the send.
                SendPendingMessagesAsync();
            }
            catch (Exception exception)
            {
                mLogging.LogError("QueueMessageAsync failed", exception);
                throw;
            }
        }

        #region IDisposable Support

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Only the timer is released; pending files stay on disk.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                mTimer?.Dispose();
            }
        }
        #endregion

    }
}
