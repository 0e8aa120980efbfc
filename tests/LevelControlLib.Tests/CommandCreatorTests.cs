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

            // Named from its resource text (here the key, as no translation ships), with a progress display.
            Assert.AreEqual("LBL_COMMAND_GET_FAILURES_READ", command.Name);
            Assert.IsTrue(command.ShowProgress);
        }
    }
}
