using DRASATOR.DTMLib.Parameter;
using NUnit.Framework;
using AccessRights = Ixmetia.IDTMKitRemote.AccessRights;

namespace DTMLib.Tests
{
    public class AccessRightsTests
    {
        [Test]
        public void AServiceLevelIsAboveEverybody()
        {
            // The parameter loader lets a stricter menu right override a more open parameter right
            // with this operator.
            var service = new DRASATORAccessRights(AccessRights.Service);
            var everybody = new DRASATORAccessRights(AccessRights.Everybody);

            Assert.That(everybody < service, Is.True);
            Assert.That(service > everybody, Is.True);
        }
    }
}
