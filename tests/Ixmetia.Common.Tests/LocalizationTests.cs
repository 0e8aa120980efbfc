using Ixmetia.Common.Localization;
using NUnit.Framework;

namespace Ixmetia.Common.Tests
{
    public class LocalizationTests
    {
        private const string Resource = "Ixmetia.Common.Tests|Strings|";

        [Test]
        public void GetResStringLooksUpTheEmbeddedResourcesOfTheCurrentCulture()
        {
            var localization = new LocalizationManager(TestContext.CurrentContext.TestDirectory, null);
            localization.SetCurrentCulture("en");
            Assert.AreEqual("Hello Anna", localization.GetResString(Resource + "GREETING", "Anna"));

            localization.SetCurrentCulture("de");
            Assert.AreEqual("Hallo Anna", localization.GetResString(Resource + "GREETING", "Anna"));
            Assert.AreEqual("Pump", localization.GetResString(Resource + "ONLY_NEUTRAL"), "a key the culture lacks falls back to the neutral resources");
            Assert.That(localization.AvailableLanguages.Keys, Does.Contain("de"));
        }

        [Test]
        public void AMissingKeyOrAssemblyGivesTheKey()
        {
            var localization = new LocalizationManager(TestContext.CurrentContext.TestDirectory, null);
            Assert.AreEqual("NO_SUCH_KEY", localization.GetResString(Resource + "NO_SUCH_KEY"));
            Assert.AreEqual("KEY", localization.GetResString("No.Such.Assembly|Strings|KEY"));
        }

        [Test]
        public void AStringPrefersTheTextOfTheCurrentLanguage()
        {
            var localization = new LocalizationManager(TestContext.CurrentContext.TestDirectory, null);
            localization.SetCurrentCulture("de");
            var label = new Label(localization, "Pumpe", "");
            label.Text.ResourceID = Resource + "ONLY_NEUTRAL";
            Assert.AreEqual("Pump", label.Text.Value);
            label.Text.Add("de", "Pumpe");
            Assert.AreEqual("Pumpe", label.Text.Value);
        }
    }
}
