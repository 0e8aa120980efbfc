using DRASATOR.DTMLib.Communication.HighLevelCommandFactory;
using Ixmetia.ProtocolContract;
using NUnit.Framework;
using Kernel = DRASATOR.LevelControlLib.Engine.Kernel;

namespace LevelControlLib.Tests
{
    public class CommandCreatorTests
    {
        [Test]
        public void GetFailures_IsBuiltByTheLevelControlCreator()
        {
            var kernel = (Kernel)new LevelControlHost().Kernel;
            // The level control DTM searches its own assembly first, then the DTM library's.
            var factory = new HighLevelCommandFactoryNew(typeof(Kernel).Assembly, typeof(HighLevelCommandFactoryNew).Assembly, null, kernel);

            GetFailures command = factory.CreateHighLevelCommand<GetFailures>(247, IORequest.FromDevice, null);

            // Named from its resource text, with a progress display.
            Assert.AreEqual("Read failures", command.Name);
            Assert.IsTrue(command.ShowProgress);
        }
    }
}
