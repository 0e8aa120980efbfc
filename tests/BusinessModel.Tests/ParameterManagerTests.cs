/*
 * Each test builds a new kernel mock and parameter manager from the sample model under the en-US
 * culture, then works through the device's edit data set via the Edit and P helpers. Values are
 * read and written as display text, so the checks cover both the stored value and the text the
 * user sees. Unit conversion, limits, enum and bool texts, write dependencies and bit masks are
 * covered, and one save/load round trip goes through Persistence into a second manager.
 */
using System.Linq;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.Parameter.Logic;
using DRASATOR.DeviceDescription;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using Ixmetia.Common.Dispatching;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;
using Moq;
using Persistence = DRASATOR.BusinessModel.Parameter.Persistence;
using NUnit.Framework;

namespace BusinessModel.Tests
{
    [TestFixture]
    public class ParameterManagerTests
    {
        private Mock<IKernel> mKernel;
        private ParameterManager mManager;
        private DeviceInstance mDevice;

        /// <summary>
        /// Evaluated on each use, so every test reads and writes the edit data set of the device
        /// that SetUp loaded.
        /// </summary>
        private IParameterDataSet Edit => mManager.GlobalEditDataSet.GetDeviceDataSet(mDevice);

        private ParameterDescriptor P(string id) => mManager.GetParameter(id);

        /// <summary>
        /// Runs before each test, so no test sees values another test changed.
        /// </summary>
        [SetUp]
        public void LoadSample()
        {
            // Labels and numbers are shown in English.
            System.Threading.Thread.CurrentThread.CurrentCulture = System.Threading.Thread.CurrentThread.CurrentUICulture = new System.Globalization.CultureInfo("en-US");
            // The localization manager is a shared instance, and one test switches it to de-DE, so
            // it is reset here as well as the thread cultures.
            NullLocalizationManager.Instance.SetCurrentCulture("en-US");
            mKernel = SampleModel.Kernel();
            mManager = SampleModel.Manager(mKernel.Object, out mDevice);
        }

        [Test]
        public void LoadedDescriptionGivesDefaultsInTheEditDataSet()
        {
            // EquivalentTo ignores order, so only the set of ids is checked.
            Assert.That(mManager.ParameterDescriptors.Select(p => p.Id), Is.EquivalentTo(new[] { "P_Flow", "P_Speed", "P_Mode", "P_Name", "P_Alerts" }));
            Assert.That(Edit.GetDisplayValue(P("P_Speed")), Is.EqualTo("1500"));
            Assert.That(Edit.GetDisplayValue(P("P_Name")), Is.EqualTo("Pump 1"));
        }

        [Test]
        public void ValuesOutsideTheLimitsAreInvalid()
        {
            // 3000 passes and 3001 fails, so the upper limit of P_Speed is 3000 and is inclusive.
            Assert.That(Edit.IsDisplayValueValid(P("P_Speed"), "3000", out _), Is.True);
            Assert.That(Edit.IsDisplayValueValid(P("P_Speed"), "3001", out string invalidText), Is.False);
            Assert.That(invalidText, Is.Not.Empty);
        }

        [Test]
        public void DisplayValueIsConvertedIntoTheSelectedUnit()
        {
            // Flow is stored in m3/h and shown in l/s (factor 0.2777778, two decimals).
            Edit.SetDisplayValue(P("P_Flow"), "5");
            // 5 l/s divided by 0.2777778 gives 18.0 m3/h; the tolerance of 0.01 absorbs the
            // rounding of the factor.
            Assert.That(System.Convert.ToDouble(Edit.GetValue(P("P_Flow").DataObject)), Is.EqualTo(18.0).Within(0.01));
            Assert.That(Edit.GetDisplayValue(P("P_Flow")), Is.EqualTo("5.00"));
        }

        [Test]
        public void EnumIsEditedByItemText()
        {
            Assert.That(Edit.GetDisplayValue(P("P_Mode")), Is.EqualTo("Automatic"));
            Edit.SetDisplayValue(P("P_Mode"), "Off");
            // The enum value behind the item text "Off" is 0.
            Assert.That(Edit.GetValue(P("P_Mode").DataObject), Is.EqualTo(0));
            // Any change to the edit data set counts as unsaved.
            Assert.That(Edit.ExistUnsavedParameters(), Is.True);
        }

        [Test]
        public void BoolTextIsLocalizedParsesBackAndIsEnglishWhenCultureInvariant()
        {
            // Only the "Yes" label has German text; the "No" label has no translations.
            var yes = new Label(NullLocalizationManager.Instance, "Yes");
            yes.Text.Add("en", "Yes");
            yes.Text.Add("de", "Ja");
            var descriptor = new BoolParameterDescriptor { TextTrue = yes, TextFalse = new Label(NullLocalizationManager.Instance, "No") };
            NullLocalizationManager.Instance.SetCurrentCulture("de-DE");
            var logic = new BoolParameterLogic(mKernel.Object, mManager);
            // The culture is switched to de-DE after the labels are built, so the German text is
            // chosen when the value is converted.
            Assert.That(logic.ConvertFromValueToDisplayValue(Edit, descriptor, true), Is.EqualTo("Ja"));
            // The culture-invariant conversion gives the English text even while the culture is
            // German.
            Assert.That(logic.ConvertFromValueToCultureInvariantDisplayValue(Edit, descriptor, true), Is.EqualTo("Yes"));
            string text = logic.ConvertFromValueToDisplayValue(Edit, descriptor, null, true);
            // The text from the four-argument overload must parse back to true; on failure the
            // message shows that text.
            Assert.That(logic.ConvertFromDisplayValueToValue(Edit, descriptor, null, text), Is.True, "unit-aware text " + text);
        }

        [Test]
        public void WriteDependencyEnablesAndDisablesTheParameter()
        {
            var writeDependencies = mManager.StateManagerByDeviceInstance[mDevice].WriteDependencyManager;
            // Mode is writable only while the speed is above 1000.
            Assert.That(writeDependencies.IsEnabled(P("P_Mode")), Is.True);
            // 800 is not above 1000, so Mode becomes read-only.
            Edit.SetDisplayValue(P("P_Speed"), "800");
            Assert.That(writeDependencies.IsEnabled(P("P_Mode")), Is.False);
            // The check is re-evaluated after each write, so Mode is writable again at 2000.
            Edit.SetDisplayValue(P("P_Speed"), "2000");
            Assert.That(writeDependencies.IsEnabled(P("P_Mode")), Is.True);
        }

        [Test]
        public void BitsAreSetAndClearedInTheEditDataSet()
        {
            // Default 33: bit 0 (shown inverted), bit 5 (unlabelled) set.
            var bits = new BitMaskParameterViewModel(Edit, mKernel.Object, new Mock<IOnlineManager>().Object, mManager,
                (BitMaskParameterDescriptor)P("P_Alerts"), new Mock<IDispatcher>().Object, false);
            // 33 is 32 + 1: bit 0 is set but shown inverted, so it is unchecked, and bit 3 is
            // clear; the unlabelled bit 5 gets no view model.
            Assert.That(bits.BitViewModels.Select(b => b.Checked), Is.EqualTo(new[] { false, false }));
            foreach (var bit in bits.BitViewModels) bit.Checked = true;
            // Writes the checked states into the edit data set, which the assertion below reads.
            bits.SaveChangesToEditDataSet();
            // Bit 0 checked means cleared, bit 3 gives 8 and bit 5 stays at 32, so 8 + 32 = 40.
            Assert.That(Edit.GetDisplayValue(P("P_Alerts")), Is.EqualTo("40"), "bit 0 cleared, bit 3 set, bit 5 kept");
        }

        [Test]
        public void PersistenceRoundTripRestoresTheValues()
        {
            // The values are set in the instance data set, not the edit data set, and the restored
            // values are read from the instance data set too.
            var instance = mManager.GlobalInstanceDataSet.GetDeviceDataSet(mDevice);
            instance.SetDisplayValue(P("P_Speed"), "2222");
            instance.SetDisplayValue(P("P_Name"), "Booster");
            string saved = new Persistence(mManager, mKernel.Object).SerializeParameterData();

            // A second manager built from the same sample holds only defaults, so 2222 and
            // "Booster" can come only from the saved text.
            var other = SampleModel.Manager(mKernel.Object, out DeviceInstance otherDevice);
            new Persistence(other, mKernel.Object).DeserializeParameterData(saved);

            var loaded = other.GlobalInstanceDataSet.GetDeviceDataSet(otherDevice);
            Assert.That(loaded.GetDisplayValue(other.GetParameter("P_Speed")), Is.EqualTo("2222"));
            Assert.That(loaded.GetDisplayValue(other.GetParameter("P_Name")), Is.EqualTo("Booster"));
        }
    }
}
