/*
 * Tests the level control Serializer on function files copied into the Data folder beside the test
 * assembly. It covers a histogram file, a pump state file, a file of the wrong kind and a
 * serialized type of the tests' own. Each load returns the typed configuration, and the last two
 * cases must return null.
 */
using System.IO;
using System.Runtime.Serialization;
using DRASATOR.IDTMLib.DtmFunctions.Histogram;
using DRASATOR.LevelControlLib.Configuration;
using NUnit.Framework;

namespace LevelControlLib.Tests
{
    public class ConfigurationTests
    {
        private static string DataFile(string name)
        {
            return Path.Combine(TestContext.CurrentContext.TestDirectory, "Data", name);
        }

        [Test]
        public void HistogramConfiguration_IsLoadedFromTheShippedFunctionFile()
        {
            HistogramConfiguration configuration = Serializer.DeserializeHistogramConfigurationFromFile(DataFile("LoadSpectrum.xml"));

            Assert.AreEqual(ChartType.Chart2D, configuration.ChartType);
            Assert.AreEqual(20, configuration.NumberOfOperatingPumpClasses);
            Assert.AreEqual(0x310u, configuration.ParameterHistogramSelection);
            Assert.AreEqual(1, configuration.IndexOfFirstOperatingPumpClass);
            Assert.IsTrue(configuration.HasFixedNumberOfOperatingPumpClasses);
            // UploadParameters is empty but not null.
            Assert.IsEmpty(configuration.UploadParameters);
            Assert.AreEqual("Head [m]", configuration.YAxisTitle.DisplayText);
        }

        [Test]
        public void PumpstateConfiguration_IsLoadedFromTheShippedFunctionFile()
        {
            var configuration = Serializer.DeserializePumpStateConfigurationFromFile(DataFile("PumpStatus.xml"));

            Assert.AreEqual(0, configuration.ResponseOffsetPumpFailures);
            Assert.AreEqual("Digital input 2", configuration.DigitalInputTextParameter[1]);
        }

        /// <summary>
        /// A pump state file read as a histogram configuration returns null rather than a
        /// half-filled object.
        /// </summary>
        [Test]
        public void HistogramConfiguration_OfAnotherKind_IsNotLoaded()
        {
            // A pump state file is no histogram configuration: the error is logged and null returned.
            Assert.IsNull(Serializer.DeserializeHistogramConfigurationFromFile(DataFile("PumpStatus.xml")));
        }

        /// <summary>
        /// A type the configuration files never contain. Its OnDeserialized callback increments the
        /// static Built counter, which therefore counts only instances that were actually
        /// deserialized.
        /// </summary>
        [DataContract]
        public class Foreign
        {
            public static int Built;

            [OnDeserialized]
            private void OnDeserialized(StreamingContext context)
            {
                Built++;
            }
        }

        [Test]
        public void ConfigurationFile_NamingAForeignType_DoesNotBuildIt()
        {
            // A unique name in the temp folder keeps concurrent runs from sharing the file.
            string path = Path.Combine(Path.GetTempPath(), "Foreign-" + System.Guid.NewGuid() + ".xml");
            using (FileStream stream = File.Create(path))
            {
                // NetDataContractSerializer writes the .NET type name of Foreign into the XML, so
                // a reader of that format could rebuild a Foreign from it.
                new NetDataContractSerializer().Serialize(stream, new Foreign());
            }
            // The counter is static, so it is reset to 0 before the load under test.
            Foreign.Built = 0;

            Assert.IsNull(Serializer.DeserializePumpStateConfigurationFromFile(path));
            // Built still 0 shows that no Foreign instance was created while the file was read.
            Assert.AreEqual(0, Foreign.Built);
            File.Delete(path);
        }
    }
}
