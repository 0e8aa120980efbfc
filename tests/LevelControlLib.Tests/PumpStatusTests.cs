/*
 * Checks that copies of a PumpStatus do not leave handlers on the online manager's
 * UpDownloadFinishedEvent. The DTM, kernel, parameters and online manager are created without
 * running their constructors. Only the fields on the path from PumpStatus to the online manager
 * are set.
 */
using System;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using DRASATOR.LevelControlLib.Parameter;
using Ixmetia.DTMKit.Engine;
using NUnit.Framework;

namespace LevelControlLib.Tests
{
    public class PumpStatusTests
    {
        /// <summary>A level control DTM made without its kernel's start-up; only the online manager is set.</summary>
        class Dtm : DRASATOR.LevelControlLib.DTMBO
        {
            /// <summary>
            /// These overrides make any call into the DTM's data path, kernel creation or id fail,
            /// or return an empty Guid, instead of starting a real kernel.
            /// </summary>
            protected override DirectoryInfo GetDataPath() => throw new NotSupportedException();
            protected override Kernel MakeKernel() => throw new NotSupportedException();
            protected override Guid MyGuid() => Guid.Empty;
        }

        /// <summary>
        /// Creates a T without running its constructors, then sets each named non-public instance
        /// field. The field is searched on T and on each of its base types, and every level that
        /// returns the name is set. A name found on no level is skipped silently.
        /// </summary>
        static T New<T>(params (string field, object value)[] fields)
        {
            var obj = (T)FormatterServices.GetUninitializedObject(typeof(T));
            foreach (var (field, value) in fields)
                for (var t = typeof(T); t != null; t = t.BaseType)
                    t.GetField(field, BindingFlags.Instance | BindingFlags.NonPublic)?.SetValue(obj, value);
            return obj;
        }

        [Test]
        public void Copies_DoNotStaySubscribedToTheOnlineManager()
        {
            var onlineManager = New<OnlineManager>();
            var parameters = New<Ixmetia.DTMKit.DeviceDescription.Parameters>(("mOnlineManager", onlineManager));
            var kernel = New<DRASATOR.LevelControlLib.Engine.Kernel>(("mConfiguration", new KernelConfiguration { Parameters = parameters }));
            // The chain PumpStatus follows: the DTM's mKernel, then the kernel's configuration
            // Parameters, then their mOnlineManager.
            var status = new PumpStatus(New<Dtm>(("mKernel", kernel)));

            // As on each recorded time stamp of the data logger.
            status.GetCopy();
            status.GetCopy();

            // Reads the event's backing delegate field by reflection on DTMKit's OnlineManager
            // base type.
            var handlers = (Delegate)typeof(Ixmetia.DTMKit.DeviceDescription.OnlineManager)
                .GetField("UpDownloadFinishedEvent", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(onlineManager);
            // One handler after two copies shows that the copies' subscriptions do not pile up on
            // the event.
            Assert.AreEqual(1, handlers.GetInvocationList().Length);
        }
    }
}
