/*
 * Starts the plug-in's WebServiceManager once for the fixture over a Moq-built project tree and
 * checks its JSON answers with plain HTTP GETs to localhost port 83. StartService builds the tree
 * (comm DTM node, then a channel node, then a device DTM node), gives the device DTM two
 * parameters and one subdevice, and starts the service, retrying while the port is taken. Every
 * test shares that one running service and the mOnlineManager object, which the upload test
 * verifies. StopService shuts the service down after the last test.
 */
using System;
using System.Collections.ObjectModel;
using System.Net;
using System.Threading.Tasks;
using DRASATOR.ExtensionPlugIn.ServiceStack;
using Ixmetia.IDTMKitRemote.Kernel;
using Jigfdt.Fdt100;
using Moq;
using NUnit.Framework;
using PWID.Enumerations;
using PWID.Interfaces;

namespace ExtensionPlugIn.Tests
{
    /// <summary>
    /// The plug-in's REST service answering from the parameters of the device DTM under the project's
    /// one comm DTM (the service listens on the port fixed in WebServiceManager).
    /// </summary>
    [TestFixture]
    public class RestServiceTests
    {
        /// <summary>
        /// Created in StartService and stopped in StopService; all tests reach this single instance
        /// over HTTP.
        /// </summary>
        private WebServiceManager mManager;
        /// <summary>
        /// Kept as a field so UploadReadsEveryParameterFromTheDevice can verify the call the
        /// service made through it.
        /// </summary>
        private Mock<IOnlineManager> mOnlineManager;

        /// <summary>
        /// Completes a Begin call synchronously. Task.FromResult gives an already finished Task,
        /// which implements IAsyncResult, and the callback runs before the method returns. The
        /// matching End setups return their own fixed values and ignore this result.
        /// </summary>
        private static IAsyncResult Done(object value, AsyncCallback callback)
        {
            var task = Task.FromResult(value);
            callback?.Invoke(task);
            return task;
        }

        /// <summary>
        /// Makes a node with fixed children and no parents. StartService later overrides Parents
        /// once the parent nodes exist, since Moq applies the last setup of a member.
        /// </summary>
        private static Mock<IQuaneVelProjectNode> Node(QuaneVelEnumProjectNodeTyp type, params IQuaneVelProjectNode[] children)
        {
            var node = new Mock<IQuaneVelProjectNode>();
            node.Setup(n => n.NodeTyp).Returns(type);
            node.Setup(n => n.Children).Returns(new ReadOnlyCollection<IQuaneVelProjectNode>(children));
            node.Setup(n => n.Parents).Returns(new ReadOnlyCollection<IQuaneVelProjectNode>(new IQuaneVelProjectNode[0]));
            return node;
        }

        /// <summary>
        /// The tests expect Id to come out as InternalId in the JSON, and InternalId to come out as
        /// SlotAddress.
        /// </summary>
        private static IParameter Parameter(string id, int internalId, string name, string value)
        {
            var parameter = new Mock<IParameter>();
            parameter.Setup(p => p.Id).Returns(id);
            parameter.Setup(p => p.InternalId).Returns(internalId);
            parameter.Setup(p => p.Name).Returns(name);
            parameter.Setup(p => p.ProjectValue).Returns(value);
            return parameter.Object;
        }

        [OneTimeSetUp]
        public void StartService()
        {
            var subdevice = new Mock<IDtmSubdevice>();
            // 0x25 is 37 in decimal, the Id that GetDeviceAnswersNameVersionAndType expects.
            subdevice.Setup(s => s.DeviceType).Returns(0x25);
            var dtm = new Mock<IBO4>();
            // Adds IDtm to the same object; As has to come before the first access to dtm.Object
            // for that object to implement the interface.
            dtm.As<IDtm>();
            dtm.Setup(d => d.DtmVersion).Returns("1.2.3");
            dtm.Setup(d => d.DtmSubdevices.DtmSubdevices).Returns(new[] { subdevice.Object });
            dtm.Setup(d => d.Parameters.GetParameters()).Returns(new[]
            {
                Parameter("P_SPEED", 5, "Speed", "1450"),
                Parameter("P_MODE", 7, "Mode", "Auto"),
            });
            mOnlineManager = new Mock<IOnlineManager>();
            // Answers only an upload of 5 and 7, the internal ids of the two parameters, with true
            // as the second argument; the upload test verifies this exact call.
            mOnlineManager.Setup(o => o.Upload(new[] { 5, 7 }, true)).Returns("transfer-1");
            dtm.Setup(d => d.OnlineManager).Returns(mOnlineManager.Object);

            var catalogue = new Mock<IQuaneVelCatalogueNode>();
            catalogue.Setup(c => c.Name).Returns("PumpDrive");
            var device = Node(QuaneVelEnumProjectNodeTyp.DTM);
            device.Setup(n => n.CatalogueObject).Returns(catalogue.Object);
            device.Setup(n => n.ObjectPointer).Returns(dtm.Object);
            var channel = Node(QuaneVelEnumProjectNodeTyp.Composite, device.Object);

            var channels = new Mock<IFdtChannelCollection>();
            channels.Setup(c => c.Count).Returns(1);
            var commDtm = new Mock<IDtm>();
            // The comm DTM object also implements IDtmChannel and reports exactly one channel.
            commDtm.As<IDtmChannel>().Setup(c => c.GetChannels()).Returns(channels.Object);
            var comm = Node(QuaneVelEnumProjectNodeTyp.DTM, channel.Object);
            // The Begin/End pairs for getting and releasing the comm DTM's object pointer complete
            // at once through Done; the string and state arguments are ignored.
            comm.Setup(n => n.BeginGetObjectPointer(It.IsAny<string>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()))
                .Returns((string g, AsyncCallback c, object s) => Done(commDtm.Object, c));
            comm.Setup(n => n.EndGetObjectPointer(It.IsAny<IAsyncResult>())).Returns(commDtm.Object);
            comm.Setup(n => n.BeginReleaseObjectPointer(It.IsAny<string>(), It.IsAny<AsyncCallback>(), It.IsAny<object>()))
                .Returns((string g, AsyncCallback c, object s) => Done(true, c));
            comm.Setup(n => n.EndReleaseObjectPointer(It.IsAny<IAsyncResult>())).Returns(true);

            var project = new Mock<IQuaneVelProject>();
            // The project lists all three nodes flat. The hierarchy comes from Children, set
            // through Node, and from Parents, set below, so both directions of each link are
            // given.
            project.Setup(p => p.Collection).Returns(new ReadOnlyCollection<IQuaneVelProjectNode>(new[] { comm.Object, channel.Object, device.Object }));
            channel.Setup(n => n.Parents).Returns(new ReadOnlyCollection<IQuaneVelProjectNode>(new[] { comm.Object }));
            device.Setup(n => n.Parents).Returns(new ReadOnlyCollection<IQuaneVelProjectNode>(new[] { channel.Object }));

            // The service's port is fixed: a stand-in frame run with the plug-in at the same time is waited for.
            for (int attempt = 0; ; attempt++)
            {
                // A new manager is built on each attempt. The filter catches only an
                // address-in-use failure while attempt is below 60, so there are at most 61
                // attempts and 300 seconds of waiting. After that, or on any other exception,
                // StartService fails with that exception.
                try
                {
                    mManager = new WebServiceManager(project.Object);
                    mManager.StartService();
                    break;
                }
                catch (Exception e) when (attempt < 60 && e.Message.Contains("Address already in use"))
                {
                    System.Threading.Thread.Sleep(5000);
                }
            }
        }

        [OneTimeTearDown]
        public void StopService() => mManager.StopService();

        /// <summary>
        /// DownloadString throws a WebException for an HTTP error status, so every test here reads
        /// a success answer and finds any error inside the JSON body.
        /// </summary>
        private static string Get(string path)
        {
            using (var client = new WebClient())
            {
                return client.DownloadString("http://localhost:83" + path);
            }
        }

        [Test]
        public void GetParameterListsEveryParameterOfTheDeviceDtm()
        {
            string json = Get("/get_parameter");

            // The whole fragment has to match as one string, so the order of the serialized
            // members is part of what is checked.
            Assert.That(json, Does.Contain("\"Name\":\"Speed\",\"InternalId\":\"P_SPEED\",\"SlotAddress\":5,\"Value\":\"1450\""));
            Assert.That(json, Does.Contain("\"Name\":\"Mode\""));
        }

        [Test]
        public void GetParameterWithAnIdAnswersOnlyThatParameter()
        {
            // 7 is the InternalId of Mode, so only Mode is expected back.
            string json = Get("/get_parameter/7");

            Assert.That(json, Does.Contain("\"Value\":\"Auto\""));
            Assert.That(json, Does.Not.Contain("Speed"));
        }

        [Test]
        public void GetParameterWithATextIdAnswersAnErrorStatus()
        {
            // A non-numeric id should give an error object and no Response member.
            string json = Get("/get_parameter/speed");

            Assert.That(json, Does.Contain("\"ErrorCode\":\"xyz\""));
            Assert.That(json, Does.Not.Contain("\"Response\""));
        }

        [Test]
        public void GetDeviceAnswersNameVersionAndType()
        {
            string json = Get("/get_device");

            Assert.That(json, Does.Contain("\"Name\":\"PumpDrive\""));
            Assert.That(json, Does.Contain("\"Id\":37"));
            Assert.That(json, Does.Contain("\"Version\":\"1.2.3\""));
        }

        [Test]
        public void UploadReadsEveryParameterFromTheDevice()
        {
            string json = Get("/upload");

            Assert.That(json, Does.Contain("\"Executed\":true"));
            // Moq compares array arguments element by element, so the service must request 5 and 7
            // in that order.
            mOnlineManager.Verify(o => o.Upload(new[] { 5, 7 }, true));
        }
    }
}
