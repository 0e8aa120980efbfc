/*
 * Commissions a freshly made pump drive kernel from a device list the test supplies, then checks
 * which sub-devices get enabled, which protocol is set and how sub-devices are grouped into
 * containers. DeviceSelector reads the list through CommDtmWithDevices, whose only channel is a
 * BusDevices holding it. SaveDeviceSettings then writes the result into the kernel. SetUp runs
 * before each test, so each test starts from a new PumpDriveHost kernel.
 */
using System.Collections;
using System.Linq;
using DRASATOR.DTMLib.DeviceTypes;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.IDTMLib.DeviceInformation;
using DRASATOR.PumpDriveLib.Commissioning;
using DRASATOR.PumpDriveLib.Devices;
using Jigfdt.Fdt100;
using NUnit.Framework;

namespace PumpDrive.Tests
{
    /// <summary>A comm DTM whose first channel reports the devices found on the bus.</summary>
    internal class CommDtmWithDevices : IDtm, IDtmChannel, IFdtChannelCollection
    {
        private readonly BusDevices mChannel;

        public CommDtmWithDevices(BusDevices channel) { mChannel = channel; }

        public IFdtChannelCollection GetChannels() => this;
        /// <summary>
        /// Only key 1 yields the channel and any other int yields null; a key that is not a boxed
        /// int makes the unboxing cast throw.
        /// </summary>
        public IFdtChannel get_Item(ref object item) => (int)item == 1 ? mChannel : null;
        public int Count => 1;
        public IEnumerator GetEnumerator() => new[] { mChannel }.GetEnumerator();

        /// <summary>
        /// This and the following IDtm members do nothing and answer false, or null in the case of
        /// GetFunctions.
        /// </summary>
        public bool Config(string user) => false;
        public bool Environment(string systemTag, IFdtContainer container) => false;
        public bool InitNew(string deviceType) => false;
        public bool PrepareToDelete() => false;
        public bool PrepareToRelease() => false;
        public bool SetCommunication(IFdtCommunication communication) => false;
        public bool PrepareToReleaseCommunication() => false;
        public bool ReleaseCommunication() => false;
        public bool PrivateDialogEnabled(bool value) => false;
        public bool SetLanguage(int languageId) => false;
        public bool InvokeFunctionRequest(string invokeId, string functionCall) => false;
        public string GetFunctions(string operationState) => null;
    }

    internal class BusDevices : IFdtChannel, IDevices2
    {
        public IDevice[] Devices { get; set; }
        public DeviceProtocolType DeviceProtocolType { get; set; }

        /// <summary>
        /// Returns an empty array when no device has the requested type.
        /// </summary>
        public IDevice[] GetDevices(int deviceType) => Devices.Where(d => d.DeviceType == deviceType).ToArray();
        /// <summary>
        /// Looks a device up by bus id and gives null when none matches; for Module the bus id is
        /// its UserId.
        /// </summary>
        public IDevice GetDevice(int busId) => Devices.FirstOrDefault(d => d.BusId == busId);
        public bool HmiExists => Devices.Any(d => d.IsHmi);
        public bool IsAvailable => true;
        public bool IsDeviceConnected => true;
        public bool InformationCompleted => true;
        public bool CheckUserIdsUnique() => true;
        /// <summary>
        /// Connected means only that some device has the bus id; deviceType and productId are not
        /// checked.
        /// </summary>
        public bool CheckIsDeviceConnected(int deviceType, string productId, int busId) => GetDevice(busId) != null;
        public bool CheckDeviceInBootmode() => false;

        public string GetChannelParameters(string path, string protocolId) => null;
        public bool SetChannelParameters(string path, string document, string protocolId) => false;
        public string GetChannelPath() => "PumpDrive";
    }

    internal class Hmi : IDeviceHmi2
    {
        public HMIType HmiType { get; set; }
        /// <summary>
        /// Fixed bus id, so GetDevice with 247 finds the HMI.
        /// </summary>
        public int BusId => 247;
        public int DeviceType { get; set; }
        public bool IsHmi => true;
        public string SerialNumber => "1";
        public string SoftwareVersion => "1.0";
        public long BinfileVersion => 1;
        public string ParameterSet => "";
        public string ProductId => "";
        public string FirmwareVersion => "";
        public string VariantCode => "";
    }

    internal class Module : ISubdevice2
    {
        public int UserId { get; set; }
        public int DeviceType { get; set; }
        public bool InsideHmi { get; set; }
        public int BusId => UserId;
        public bool IsHmi => false;
        /// <summary>
        /// Any type other than 1 counts as fieldbus, so the type-1 modules in the tests are not
        /// fieldbus.
        /// </summary>
        public bool IsFieldbus => DeviceType != 1;
        public string SerialNumber => "1";
        public string SoftwareVersion => "1.0";
        public long BinfileVersion => 1;
#pragma warning disable 618
        public IFirmwareParameters FirmwareParameters => null;
#pragma warning restore 618
    }

    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class DeviceSelectorTests
    {
        private DRASATOR.PumpDriveLib.Engine.Kernel mKernel;

        [SetUp]
        public void SetUp()
        {
            // The concrete Kernel is what the assertions read DRASATORDeviceType and
            // DeviceContainers from.
            mKernel = (DRASATOR.PumpDriveLib.Engine.Kernel)new PumpDriveHost().Kernel;
        }

        /// <summary>
        /// Looks up a sub-device of the kernel's device type by its index enum cast to int.
        /// </summary>
        private DRASATORSubDevice Sub(PumpDriveSubDeviceIndexes index) => mKernel.DRASATORDeviceType.GetDRASATORSubDevice((int)index);

        private void Commission(BusDevices devices)
        {
            // The selector is disposed once saving is done; a false result from SaveDeviceSettings
            // fails the test before any other assertion runs.
            using (var selector = new DeviceSelector(mKernel, new CommDtmWithDevices(devices)))
            {
                Assert.That(selector.SaveDeviceSettings(), Is.True);
            }
        }

        [Test]
        public void SaveDeviceSettings_TakesHmiPumpsAndModulesFromTheDeviceList()
        {
            // User ids 1 and 2 lead to PUMP1 and PUMP2 being enabled, while PUMP3, which has no
            // module, stays disabled; the module on user id 9 enables LON1.
            Commission(new BusDevices
            {
                DeviceProtocolType = DeviceProtocolType.DrasatorModbus,
                Devices = new IDevice[]
                {
                    new Hmi { HmiType = HMIType.Advanced, DeviceType = 3 },
                    new Module { UserId = 1, DeviceType = 1, InsideHmi = true },
                    new Module { UserId = 2, DeviceType = 1 },
                    // the LON module of pump 1 answers on user id 9
                    new Module { UserId = 9, DeviceType = (int)DeviceTypesId.PumpDriveLON },
                }
            });

            Assert.That(mKernel.IsCommissioningDone, Is.True);
            Assert.That(mKernel.DRASATORDeviceType.DeviceProtocol, Is.EqualTo(DeviceProtocolType.DrasatorModbus));
            Assert.That(Sub(PumpDriveSubDeviceIndexes.PUMP1).IsEnabled && Sub(PumpDriveSubDeviceIndexes.PUMP2).IsEnabled, Is.True);
            Assert.That(Sub(PumpDriveSubDeviceIndexes.PUMP3).IsEnabled, Is.False);
            Assert.That(Sub(PumpDriveSubDeviceIndexes.LON1).IsEnabled, Is.True);

            var hmi = Sub(PumpDriveSubDeviceIndexes.HMI);
            Assert.That(hmi.HmiType, Is.EqualTo(HMIType.Advanced));
            // DRASATOR Modbus gives the HMI the pump drive insourcing device type
            Assert.That(hmi.DeviceTypesId, Is.EqualTo(DeviceTypesId.PumpDriveHmiInsourcing));

            // Two containers result: the first holds the HMI together with LON1, and the second
            // holds PUMP2 and nothing else; where PUMP1, whose module sits inside the HMI, ends up
            // is not asserted.
            Assert.That(mKernel.DeviceContainers.Count, Is.EqualTo(2));
            var first = mKernel.DeviceContainers[0];
            Assert.That(first.ContainedSubDevices, Does.Contain(hmi));
            Assert.That(first.ContainedSubDevices, Does.Contain(Sub(PumpDriveSubDeviceIndexes.LON1)));
            Assert.That(mKernel.DeviceContainers[1].ContainedSubDevices.Single(), Is.SameAs(Sub(PumpDriveSubDeviceIndexes.PUMP2)));
        }

        [Test]
        public void SaveDeviceSettings_WithoutHmiUsesReelModbusAndNoHmi()
        {
            // Without an HMI device and with ReelModbus, the single module on user id 3 yields
            // exactly one container whose only member is PUMP3.
            Commission(new BusDevices
            {
                DeviceProtocolType = DeviceProtocolType.ReelModbus,
                Devices = new IDevice[] { new Module { UserId = 3, DeviceType = 1 } }
            });

            Assert.That(mKernel.DRASATORDeviceType.DeviceProtocol, Is.EqualTo(DeviceProtocolType.ReelModbus));
            Assert.That(mKernel.DeviceContainers.Count, Is.EqualTo(1));
            Assert.That(mKernel.DeviceContainers[0].ContainedSubDevices.Single(), Is.SameAs(Sub(PumpDriveSubDeviceIndexes.PUMP3)));
        }
    }
}
