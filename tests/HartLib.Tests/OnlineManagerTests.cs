using System.Collections;
using System.IO;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.HartLib.Loader;
using Jigfdt.Fdt100;
using NUnit.Framework;

namespace HartLib.Tests
{
    /// <summary>
    /// The HART positioner's description (DRASATOR.HartPositioner/src/Firmware/Default.xml) loaded through DRASATOR.HartLib's loader,
    /// then parameters uploaded through DRASATOR.HartLib's online manager over the channel of the HART
    /// communication DTM stand-in (stubs/HartCommDtm), answering from its table positioner.txt.
    /// </summary>
    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class OnlineManagerTests
    {
        HartHost mHost;
        DRASATOR.HartLib.Parameter.Manager mManager;
        HartCommDtm.HartChannel mChannel;

        [SetUp]
        public void LoadDescriptionAndGoOnline()
        {
            mHost = new HartHost();
            var parameters = (DRASATOR.HartLib.Parameter.Parameters)mHost.Kernel.Parameters;
            mManager = (DRASATOR.HartLib.Parameter.Manager)parameters.DRASATORManager;
            mManager.BuildViews();
            string xml = File.ReadAllText(Path.Combine(TestContext.CurrentContext.TestDirectory, "Data", "HartPositioner.xml"));
            Assert.That(new XmlParameterLoader(mHost, false, false).Parse(mManager, (DeviceView)mManager.Views[0], xml), Is.True);
            mChannel = new HartCommDtm.HartChannel("hart/HART", HartCommDtm.HartDevice.Load(Path.Combine(TestContext.CurrentContext.TestDirectory, "positioner.txt")));
            Assert.That(((IDtm)mHost).SetCommunication(mChannel), Is.True);
        }

        void Upload(params string[] names)
        {
            var list = new ArrayList();
            foreach (string name in names)
                list.Add(mManager.GetByMapToVariable(name));
            ((DRASATOR.HartLib.Parameter.Parameters)mHost.Kernel.Parameters).OnlineManager.Upload("r1", list, mManager.InstanceDataSet, false);
        }

        object Value(string name) => mManager.InstanceDataSet.Read(mManager.GetByMapToVariable(name)).Value;

        [Test]
        public void Upload_DecodesSharedByteBitFieldsAndOffsetValueOfOneCommand()
        {
            // Command 48 of the table: byte 0 = 0xB4 holds actuator mode (mask 0x0F) and alarm group
            // (mask 0xF0, shift 4); the extended status 0x42 sits 5 bytes after it.
            Upload("actuatorMode", "alarmGroup", "extendedStatus");

            Assert.That(mChannel.Requests.Count, Is.EqualTo(1));
            StringAssert.Contains("commandNumber=\"48\"", mChannel.Requests[0]);
            Assert.That(System.Convert.ToInt32(Value("actuatorMode")), Is.EqualTo(0x4));
            Assert.That(System.Convert.ToInt32(Value("alarmGroup")), Is.EqualTo(0xB));
            Assert.That(System.Convert.ToInt32(Value("extendedStatus")), Is.EqualTo(0x42));
        }

        [Test]
        public void Upload_DecodesPackedStringsByTheirByteLength()
        {
            // Command 13: 6 bytes packed tag, then 12 bytes packed descriptor (and the date).
            Upload("tag");

            Assert.That(Value("tag"), Is.EqualTo("POSITION"));
            Assert.That(Value("descriptor"), Is.EqualTo("CONTROL VALVE 07"));
        }
    }
}
