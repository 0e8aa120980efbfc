using System;
using System.Collections.ObjectModel;
using System.Threading;
using System.Threading.Tasks;
using DRASATOR.ExtensionPlugIn;
using DRASATOR.ExtensionPlugIn.AutomaticScan;
using DRASATOR.ExtensionPlugIn.ComInterfaces;
using Jigfdt.Fdt100;
using Moq;
using NUnit.Framework;
using PWID.Classes;
using PWID.EventArgs;
using PWID.Interfaces;

namespace ExtensionPlugIn.Tests
{
    /// <summary>
    /// The scan dialog's answer to the frame's error list (a window: run under xvfb-run).
    /// </summary>
    [TestFixture]
    public class AutomaticScanLogTests
    {
        /// <summary>
        /// Builds a project node whose Children is a read-only list of the given count of null
        /// entries. Its object-pointer Begin/End pair hands back the given object, and Begin calls
        /// the callback at once with an already finished task.
        /// </summary>
        private static Mock<IQuaneVelProjectNode> Node(object objectPointer, int children)
        {
            var node = new Mock<IQuaneVelProjectNode>();
            node.Setup(n => n.Children).Returns(new ReadOnlyCollection<IQuaneVelProjectNode>(new IQuaneVelProjectNode[children]));
            node.Setup(n => n.BeginGetObjectPointer(It.IsAny<string>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()))
                .Returns((string g, AsyncCallback c, object s) => { var task = Task.FromResult(objectPointer); c?.Invoke(task); return task; });
            node.Setup(n => n.EndGetObjectPointer(It.IsAny<IAsyncResult>())).Returns(objectPointer);
            return node;
        }

        [Test]
        public void InconsistencyErrorReportsTheDeviceDtmOnlineAndThenOffline()
        {
            var deviceDtm = new Mock<IDtm>();
            // As<IDtmCallback> makes the same mocked object also implement IDtmCallback, so the
            // code under test can reach the callback through the device DTM and its calls are
            // counted here.
            var callback = deviceDtm.As<IDtmCallback>();
            var comm = Node(new Mock<IDtm>().Object, 1);
            var device = Node(deviceDtm.Object, 0);
            var project = new Mock<IQuaneVelProject>();
            // Null entries sit beside the comm node (one child) and the device node (no children)
            // in the project collection.
            project.Setup(p => p.Collection).Returns(new ReadOnlyCollection<IQuaneVelProjectNode>(new[] { null, comm.Object, null, device.Object }));
            var errorHandler = new Mock<IQuaneVelErrorHandler>();
            var uiKernel = new Mock<IQuaneVelUIKernel>();
            uiKernel.Setup(k => k.QuaneVelKernel.ErrorHandler).Returns(errorHandler.Object);
            uiKernel.Setup(k => k.QuaneVelKernel.Project).Returns(project.Object);

            using (new AutomaticScanLog(null, uiKernel.Object, new AddInPW5(), QuanevelStartMode.Normal))
            {
                errorHandler.Raise(h => h.AddEvent += null, new QuaneVelEventActionErrorDescriptorArgs { Error = new QuaneVelErrorDescriptor("Inconsistency between device xml and device version detected!") });

                // Polls up to 50 times at 100 ms, about 5 seconds, until both state changes have
                // arrived; leaving the using block then disposes the log.
                for (int i = 0; i < 50 && callback.Invocations.Count < 2; i++)
                {
                    Thread.Sleep(100);
                }
            }

            callback.Verify(c => c.OnOnlineStateChanged(true), Times.Once);
            callback.Verify(c => c.OnOnlineStateChanged(false), Times.Once);
        }
    }
}
