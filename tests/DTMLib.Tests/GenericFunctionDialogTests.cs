/*
 * Checks that GenericFunctionDialogBase does not run a stage when downloading its input parameters
 * fails. The DTM comes from StatusBarTests, made without its constructor, with its private mKernel
 * set by reflection to a test kernel. Dialog replaces the online manager with NoDownload, whose
 * OnDownload returns no job, and records whether Execute ran.
 */
using System.Collections;
using System.Reflection;
using System.Runtime.Serialization;
using DRASATOR.DTMLib.Controls;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.IDTMKitRemote.Kernel;
using NUnit.Framework;

namespace DTMLib.Tests
{
    public class GenericFunctionDialogTests
    {
        /// <summary>An online manager that queues no download, so Download returns false.</summary>
        private class NoDownload : OnlineManager
        {
            /// <summary>
            /// Each override returns null or false, so nothing connects, uploads or downloads.
            /// </summary>
            public NoDownload(DTMBObase bo) : base(bo) { }
            protected override string ConnectDocument => null;
            protected override string DisConnectDocument => null;
            protected override string ProtocolId => null;
            protected override string OnConnectResponse(string xmldoc, out bool connectSucceeded) { connectSucceeded = false; return null; }
            protected override bool OnDisConnected(string xmldoc) => false;
            protected override Job OnUpload(ArrayList p, ParameterDataSet d, bool b, bool w, string r) => null;
            protected override Job OnDownload(string i, ArrayList p, ParameterDataSet d, bool m, bool b, bool w, string r) => null;
            protected override bool OnUploadFinished(string xmldoc, Job job) => false;
            protected override bool OnDownloadFinished(string xmldoc, Job job) => false;
        }

        private class Dialog : GenericFunctionDialogBase
        {
            /// <summary>
            /// Set only by Execute, so it shows whether the stage ran.
            /// </summary>
            public bool Executed;
            // The test kernel has no device-description parameters, so the online manager is set here.
            public Dialog(DTMBObase bo, Parameter function) : base(bo, null, function) { mOnlineManager = new NoDownload(bo); }
            protected override void Execute() => Executed = true;
            /// <summary>
            /// Exposes the protected download step so the test can run it without the dialog's UI.
            /// </summary>
            public void Download() => DownloadFunctionParameters();
        }

        [Test]
        public void AStageIsNotExecutedWhenItsInputsCannotBeDownloaded()
        {
            var texts = new StatusBarTests.Texts();
            // GetUninitializedObject skips the DTM's constructor; the kernel is then written into
            // the private mKernel field, so the DTM works on the test kernel.
            var dtm = (StatusBarTests.Dtm)FormatterServices.GetUninitializedObject(typeof(StatusBarTests.Dtm));
            typeof(DTMBObase).GetField("mKernel", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(dtm, new StatusBarTests.DtmKernel(dtm, texts));
            // Errors go to the frame, not to a message box.
            ((IBO2)dtm).IsDtmRemoteControlled = true;

            // The function parameter only needs a label here; the dialog is disposed when the test
            // ends.
            using (var dialog = new Dialog(dtm, new DRASATOR.DTMLib.Parameter.ParameterString(texts) { Label = new Label(texts, "Calibrate") }))
            {
                dialog.Download();

                // With the download refused by NoDownload, Execute must not have run.
                Assert.That(dialog.Executed, Is.False);
            }
        }
    }
}
