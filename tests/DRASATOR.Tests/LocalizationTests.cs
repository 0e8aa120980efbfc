using System.Globalization;
using System.IO;
using System.Text;
using System.Xml.Schema;
using Ixmetia.Localization;
using Ixmetia.Localization.Reader;
using NUnit.Framework;

namespace DRASATOR.Tests
{
    [TestFixture]
    public class LocalizationTests
    {
        private const string LocData =
            "<LocalizationData><LocalizationItems>" +
            "<LocalizationItem><TextId>Install</TextId><TextItems>" +
            "<TextItem><Language>en</Language><Text>Install</Text></TextItem>" +
            "<TextItem><Language>de</Language><Text>Installieren</Text></TextItem></TextItems></LocalizationItem>" +
            "<LocalizationItem><TextId>Change</TextId><TextItems>" +
            "<TextItem><Language>en</Language><Text>Change</Text></TextItem></TextItems></LocalizationItem>" +
            "</LocalizationItems></LocalizationData>";

        private static Stream AsStream(string xml) => new MemoryStream(Encoding.UTF8.GetBytes(xml));

        [Test]
        public void LocalizerReadsTheFileAndFallsBackToTheDefaultLanguage()
        {
            var store = new TextStore(new XmlReader().ReadStream(AsStream(LocData)));
            var localizer = new Localizer(store, new CultureInfo("en-US"));

            CollectionAssert.AreEquivalent(new[] { "en", "de" }, localizer.GetAvailableCultures().ConvertAll(c => c.Name));
            localizer.SwitchCulture(new CultureInfo("de-DE"));
            Assert.AreEqual("Installieren", localizer["Install"]);
            Assert.AreEqual("Change", localizer["Change"], "missing German text falls back to English");
            Assert.AreEqual("The id Nope was not found.", localizer["Nope"]);
            localizer.SwitchCulture(new CultureInfo("fr"));
            Assert.AreEqual("en", localizer.CurrentCulture.Name, "a language the store lacks switches back to the default");
        }

        [Test]
        public void ReaderRefusesAFileThatBreaksTheSchema()
        {
            Assert.Throws<XmlSchemaValidationException>(() =>
                new XmlReader().ReadStream(AsStream("<LocalizationData><Items/></LocalizationData>")));
        }
    }
}
