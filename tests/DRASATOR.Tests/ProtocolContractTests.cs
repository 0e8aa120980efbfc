using Ixmetia.ProtocolContract;
using NUnit.Framework;

namespace DRASATOR.Tests
{
    [TestFixture]
    public class ProtocolContractTests
    {
        [Test]
        public void SerializerRoundTripsACommandAndRefusesAForeignType()
        {
            var command = new UploadParameter { DeviceAddress = 3, Name = "Upload", UploadType = UploadType.Normal };

            var back = (UploadParameter)Serializer.Deserialize(Serializer.Serialize(command));
            Assert.AreEqual(3, back.DeviceAddress);
            Assert.AreEqual("Upload", back.Name);

            string foreign = Serializer.Serialize(new System.Collections.ArrayList { 1 });
            StringAssert.Contains("ArrayList", foreign);
            Assert.IsNull(Serializer.DeserializeToObject(foreign));
        }
    }
}
