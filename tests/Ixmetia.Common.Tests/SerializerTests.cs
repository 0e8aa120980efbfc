using System.IO;
using System.Runtime.Serialization;
using Ixmetia.Common.Localization;
using Ixmetia.Common.Serialization;
using NUnit.Framework;

namespace Ixmetia.Common.Tests
{
    [DataContract(Namespace = "")]
    public class Descriptor
    {
        [DataMember] public string Name { get; set; }
        [DataMember] public String Text { get; set; }
    }

    public class SerializerTests
    {
        [Test]
        public void SerializeRoundTripWithoutVersionInfo()
        {
            var text = new String("Ixmetia.Common.Tests|Strings|ONLY_NEUTRAL", true);
            var xml = Serializer.RemoveVersionInfoFromAssemblyTag(Serializer.Serialize(new Descriptor { Name = "P1", Text = text }));
            StringAssert.Contains("z:Assembly=\"Ixmetia.Common.Tests\"", xml);
            Assert.AreEqual("<a z:Assembly=\"A\"/>", Serializer.RemoveVersionInfoFromAssemblyTag("<a z:Assembly=\"A, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null\"/>"));

            var localization = new LocalizationManager(TestContext.CurrentContext.TestDirectory, null);
            localization.SetCurrentCulture("en");
            var copy = (Descriptor)Serializer.Deserialize(localization, xml);
            Assert.AreEqual("P1", copy.Name);
            Assert.AreEqual("Pump", copy.Text.Value);
        }

        [Test]
        public void DataContractFileRoundTrip()
        {
            var file = Path.GetTempFileName();
            Serializer.SerializeWithDataContractSerializer(new Descriptor { Name = "P2" }, file);
            Assert.AreEqual("P2", Serializer.DeserializeWithDataContractSerializer<Descriptor>(file).Name);
            File.Delete(file);
        }
    }
}
