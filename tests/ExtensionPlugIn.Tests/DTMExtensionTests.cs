/*
 * Tests DTMExtension, the callback a device DTM uses to call into the frame, against Moq mocks of
 * the frame's UI kernel, kernel, project and windows. Each test sets up only the mock members its
 * call needs: a project tree linked upward through Parents with an asynchronous connect, or a
 * progress window with a GUI-thread invoker. The mocked Begin methods run their AsyncCallback at
 * once with a completed Task. As a result, the extension's asynchronous frame calls finish
 * synchronously inside the test.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using DRASATOR.ExtensionPlugIn.DTMExtensions;
using DRASATOR.IDTMLib.DTMExtension;
using Moq;
using NUnit.Framework;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;

namespace ExtensionPlugIn.Tests
{
    /// <summary>
    /// A device DTM's callback into the frame (DTMExtension) on a frame's project tree.
    /// </summary>
    [TestFixture]
    public class DTMExtensionTests
    {
        /// <summary>
        /// Makes a mocked project node with a fixed Id and node type and at most one parent. A null
        /// parent gives an empty Parents collection, so that node is a root of the tree.
        /// </summary>
        private static Mock<IQuaneVelProjectNode> Node(string id, QuaneVelEnumProjectNodeTyp typ, IQuaneVelProjectNode parent)
        {
            var node = new Mock<IQuaneVelProjectNode>();
            node.Setup(n => n.Id).Returns(id);
            node.Setup(n => n.NodeTyp).Returns(typ);
            node.Setup(n => n.Parents).Returns(new ReadOnlyCollection<IQuaneVelProjectNode>(parent == null ? new IQuaneVelProjectNode[0] : new[] { parent }));
            return node;
        }

        /// <summary>A device on a channel of a comm DTM: the comm DTM is connected, then the device; the channel is not a DTM and is skipped.</summary>
        [Test]
        public void ConnectConnectsTheCommDtmAndTheDeviceButNotTheChannelBetween()
        {
            // The tree is comm (DTM) above channel (Composite) above device (Device). Each node
            // knows only its parent, not its children.
            var comm = Node("comm", QuaneVelEnumProjectNodeTyp.DTM, null);
            var channel = Node("channel", QuaneVelEnumProjectNodeTyp.Composite, comm.Object);
            var device = Node("device", QuaneVelEnumProjectNodeTyp.Device, channel.Object);
            // Collects each id passed to BeginConnectNode in call order, so the final assertion
            // checks both which nodes were connected and their order.
            var connected = new List<string>();
            var project = new Mock<IQuaneVelProject>();
            // This setup matches only calls with both flags false. A call with either flag true
            // gets Moq's default return value and adds nothing to the list.
            project.Setup(p => p.BeginConnectNode(It.IsAny<string>(), It.IsAny<string>(), false, false, It.IsAny<AsyncCallback>(), It.IsAny<object>()))
                .Returns((string g, string id, bool withChildren, bool quiet, AsyncCallback c, object s) =>
                {
                    connected.Add(id);
                    // A completed Task serves as the IAsyncResult. Invoking the callback before
                    // returning makes each connect complete within BeginConnectNode.
                    var task = Task.FromResult(true);
                    c?.Invoke(task);
                    return task;
                });
            // Every connect is reported successful, so Connect's result depends only on which
            // nodes it tries.
            project.Setup(p => p.EndConnectNode(It.IsAny<IAsyncResult>())).Returns(true);
            var kernel = new Mock<IQuaneVelKernel>();
            kernel.Setup(k => k.Project).Returns(project.Object);
            var uiKernel = new Mock<IQuaneVelUIKernel>();
            uiKernel.Setup(k => k.QuaneVelKernel).Returns(kernel.Object);
            // An empty, non-null window collection is returned.
            uiKernel.Setup(k => k.WindowCollection).Returns(new ReadOnlyCollection<IQuaneVelWindow>(new IQuaneVelWindow[0]));

            // Only the UI kernel and the device node are passed; the first and last constructor
            // arguments are null.
            var extension = new DTMExtension(null, uiKernel.Object, device.Object, null);

            Assert.That(((IExtensionPlugInCallback)extension).Connect(), Is.True);
            // Two ids, not three: the Composite channel between the nodes is skipped, and the comm
            // DTM is connected before the device.
            Assert.That(connected, Is.EqualTo(new[] { "comm", "device" }));
        }

        /// <summary>The frame unloads the shown progress window: later progress goes nowhere, not to the closed window.</summary>
        [Test]
        public void ProgressAfterTheProgressWindowUnloadedIsNotSentToIt()
        {
            var window = new Mock<IQuaneVelWindow>();
            var uiKernel = new Mock<IQuaneVelUIKernel>();
            // The UI kernel mock also implements the GUI-thread invoker, through As<>. Its
            // BeginInvoke runs each delegate at once on the test thread, so work the extension
            // marshals to the GUI thread happens before the next line.
            uiKernel.As<IQuaneVelGUIThreadInvoker>().Setup(i => i.BeginInvoke(It.IsAny<Delegate>(), It.IsAny<object[]>()))
                .Callback((Delegate m, object[] a) => m.DynamicInvoke(a));
            // For the title "Upload", the mock first raises the loaded handler with the window, as
            // the frame does once the window is shown, and then completes the call.
            uiKernel.Setup(k => k.BeginShowProgressWindow(It.IsAny<string>(), It.IsAny<IQuaneVelDescriptor>(), "Upload", It.IsAny<EventHandler<QuaneVelEventWindowArgs>>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()))
                .Returns((string g, IQuaneVelDescriptor d, string t, EventHandler<QuaneVelEventWindowArgs> loaded, AsyncCallback c, object s) =>
                {
                    loaded(window.Object, new QuaneVelEventWindowArgs { Window = window.Object });
                    var task = Task.FromResult(true);
                    c?.Invoke(task);
                    return task;
                });
            uiKernel.Setup(k => k.QuaneVelKernel).Returns(new Mock<IQuaneVelKernel>().Object);
            uiKernel.Setup(k => k.WindowCollection).Returns(new ReadOnlyCollection<IQuaneVelWindow>(new IQuaneVelWindow[0]));
            var extension = (IExtensionPlugInCallback3)new DTMExtension(null, uiKernel.Object, null, null);

            extension.ShowProgressWindow("Upload");
            // Raises the window's UnloadEvent on the mock, as the frame does when it unloads the
            // window.
            window.Raise(w => w.UnloadEvent += null, new QuaneVelEventActionBaseArgs { Success = true });
            extension.PerformProgressValue(50, "");

            // The check watches BeginSetCaption on the window. Zero calls means the 50 progress
            // value was not delivered to the unloaded window.
            window.Verify(w => w.BeginSetCaption(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()), Times.Never);
        }
    }
}
