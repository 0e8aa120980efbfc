/*
 * NUnit tests that pin the two Communication constants that each request and response class in the
 * Xml namespace passes to its base class.
 */
using DRASATOR.LevelControlLib.Xml;
using NUnit.Framework;

namespace PumpControlLib.Tests.XmlTests
{
    public class CommunicationDtmSpecificTests
    {
        [Test]
        public void CommunicationSchema_Returns_ExpectedStringConstant()
        {
            Assert.AreEqual(Communication.CommunicationSchema, "FDTPumpControlCommunication");
        }

        [Test]
        public void XMLNms_Returns_ExpectedStringConstant()
        {
            Assert.AreEqual(Communication.XMLNms, "pumpcontrol");
        }
    }
}
