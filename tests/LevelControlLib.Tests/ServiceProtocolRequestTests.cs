using DRASATOR.DTMLib.Communication;
using DRASATOR.LevelControlLib.Communication;
using NUnit.Framework;

namespace LevelControlLib.Tests
{
    public class ServiceProtocolRequestTests
    {
        [Test]
        public void RequestWithASingleField_IsNoFirmwareVersionRequest()
        {
            // Without a semicolon the id field is read as empty: the check answers false.
            Assert.IsFalse(ServiceProtocolRequestHelper.IsFWVersionRequest(new ProtocolRequestFrame(247, null, 74, "1001")));
        }
    }
}
