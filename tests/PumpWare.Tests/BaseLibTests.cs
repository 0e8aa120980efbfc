/*
 * Checks that the command line parser counts two options in a line with a doubled space and a
 * trailing space, and reads a value and a flag.
 */
using NUnit.Framework;
using DRASATOR.DlStKit.BaseLib.Parameter;

namespace PumpWare.Tests
{
    [TestFixture]
    public class BaseLibTests
    {
        [Test]
        public void CommandLineWithDoubledAndTrailingSpacesIsParsed()
        {
            SimpleCommandLineParser parser = new SimpleCommandLineParser();
            Assert.AreEqual(2, parser.Parse("-port=8080  /v "));
            Assert.AreEqual(8080, parser.getAsInt("port", 0));
            Assert.IsTrue(parser.getAsBool("v", false));
        }
    }
}
