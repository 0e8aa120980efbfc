using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Moq;
using NUnit.Framework;
using PWID.Enumerations;
using PWID.EventArgs;
using PWID.Interfaces;
using Quanevel.PlugInHelper;

namespace ExtensionPlugIn.Tests
{
    /// <summary>
    /// The plug-in's helpers (Quanevel.PlugInHelper) on a frame's project tree and its calls.
    /// </summary>
    [TestFixture]
    public class PlugInHelperTests
    {
        /// <summary>
        /// Builds a node with the given id and type, no parents and the given children, then points
        /// each child's Parents at it. Children must be built first, because this overrides the
        /// empty Parents each child got from its own Node call.
        /// </summary>
        private static Mock<IQuaneVelProjectNode> Node(string id, QuaneVelEnumProjectNodeTyp typ, params Mock<IQuaneVelProjectNode>[] children)
        {
            var node = new Mock<IQuaneVelProjectNode>();
            node.Setup(n => n.Id).Returns(id);
            node.Setup(n => n.NodeTyp).Returns(typ);
            node.Setup(n => n.Parents).Returns(new ReadOnlyCollection<IQuaneVelProjectNode>(new IQuaneVelProjectNode[0]));
            node.Setup(n => n.Children).Returns(new ReadOnlyCollection<IQuaneVelProjectNode>(children.Select(c => c.Object).ToList()));
            foreach (var child in children)
            {
                child.Setup(n => n.Parents).Returns(new ReadOnlyCollection<IQuaneVelProjectNode>(new[] { node.Object }));
            }
            return node;
        }

        /// <summary>A comm DTM with a device on each of its two channels: the devices go first, then the comm DTM.</summary>
        [Test]
        public void ClearProjectRemovesTheDevicesOfBothChannelsAndThenTheCommDtm()
        {
            var device1 = Node("device1", QuaneVelEnumProjectNodeTyp.Device);
            var device2 = Node("device2", QuaneVelEnumProjectNodeTyp.Device);
            var channel1 = Node("channel1", QuaneVelEnumProjectNodeTyp.Composite, device1);
            var channel2 = Node("channel2", QuaneVelEnumProjectNodeTyp.Composite, device2);
            var comm = Node("comm", QuaneVelEnumProjectNodeTyp.DTM, channel1, channel2).Object;
            var nodes = new List<IQuaneVelProjectNode> { comm, channel1.Object, device1.Object, channel2.Object, device2.Object };
            var removed = new List<string>();
            var project = new Mock<IQuaneVelProject>();
            // The lambda returns a fresh copy on each read, so nodes removed earlier are gone from
            // later reads of the collection.
            project.Setup(p => p.Collection).Returns(() => new ReadOnlyCollection<IQuaneVelProjectNode>(nodes.ToList()));
            project.Setup(p => p.BeginRemoveProjectNode(It.IsAny<string>(), It.IsAny<string>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()))
                .Returns((string g, string id, AsyncCallback c, object s) =>
                {
                    removed.Add(id);
                    // Drops the node and every node that lists it as a parent. Removing comm
                    // therefore also drops channel1 and channel2, so the expected list holds no
                    // channel ids.
                    nodes.RemoveAll(n => n.Id == id || n.Parents.Any(p => p.Id == id));
                    var task = Task.FromResult(true);
                    c?.Invoke(task);
                    return task;
                });
            project.Setup(p => p.EndRemoveProjectNode(It.IsAny<IAsyncResult>())).Returns(true);

            // Channel numbers count from 1: channel 2 is the comm node's second child, and
            // GetChildDTMNode(comm, 2, 1) takes that channel's first device.
            Assert.That(PlugInHelper.GetChannelNode(comm, 2), Is.SameAs(channel2.Object));
            Assert.That(PlugInHelper.GetChildDTMNode(comm, 2, 1), Is.SameAs(device2.Object));
            Assert.That(PlugInHelper.ClearProjectAsync(null, project.Object).Result, Is.True);
            // The devices go in reverse tree order, device2 before device1, and comm goes last.
            Assert.That(removed, Is.EqualTo(new[] { "device2", "device1", "comm" }));
        }

        /// <summary>The frame calls back on another thread and the end call throws: the caller's wait ends.</summary>
        [Test]
        public void EndCallThatThrowsEndsTheWait()
        {
            // Running the call on a pool thread lets Wait(5000) detect a hang. The Begin delegate
            // fires the callback from yet another thread, and then End throws.
            var call = Task.Run(() => PlugInHelper.BeginEndInvoke<bool>(
                (callback, state) =>
                {
                    var task = Task.FromResult(true);
                    Task.Run(() => callback(task));
                    return task;
                },
                asyncResult => throw new InvalidOperationException("end failed")));

            Assert.That(call.Wait(5000), Is.True);
            // The End call's exception turns into a false result rather than reaching the caller.
            Assert.That(call.Result, Is.False);
        }

        /// <summary>The frame can't show the progress window (its end call throws): the awaiting caller gets the error.</summary>
        [Test]
        public void ProgressWindowThatCannotBeShownFaultsTheTask()
        {
            var uiKernel = new Mock<IQuaneVelUIKernel>();
            uiKernel.Setup(k => k.BeginShowProgressWindow(It.IsAny<string>(), It.IsAny<IQuaneVelDescriptor>(), It.IsAny<string>(),
                    It.IsAny<EventHandler<QuaneVelEventWindowArgs>>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()))
                .Returns((string g, IQuaneVelDescriptor src, string title, EventHandler<QuaneVelEventWindowArgs> loaded, AsyncCallback c, object s) =>
                {
                    var task = Task.FromResult(false);
                    Task.Run(() => c(task));
                    return task;
                });
            // The failure lies only in End throwing; the callback itself arrives on a pool thread
            // with a finished task.
            uiKernel.Setup(k => k.EndShowProgressWindow(It.IsAny<IAsyncResult>())).Throws(new InvalidOperationException("no window"));

            var window = uiKernel.Object.ShowProgressWindowAsync(null, "Upload");

            // Wait rethrows the task's fault wrapped in an AggregateException; a hang would
            // instead make Wait return false after 5 seconds and fail this assertion.
            Assert.That(() => window.Wait(5000), Throws.InstanceOf<AggregateException>());
        }
    }
}
