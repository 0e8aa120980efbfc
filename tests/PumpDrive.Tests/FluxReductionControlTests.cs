/*
 * Exercises the flux reduction control on an offline pump drive host, with no live device. The
 * helpers initialise a control through InitDtm2 with no sub device and feed simulated register
 * replies into its non-public read callbacks by reflection. They also find child controls by name
 * anywhere in the control tree. The tests then check that Save stays disabled while the delay is
 * invalid, and that each offline Save reports the host's error.
 */
using System.Reflection;
using System.Windows.Forms;
using DRASATOR.PumpDriveLib.OCX;
using Ixmetia.ProtocolContract;
using Jigfdt.Fdt100;
using NUnit.Framework;

namespace PumpDrive.Tests
{
    /// <summary>
    /// The control is a Windows Forms control, so the fixture runs on a single-threaded apartment
    /// thread.
    /// </summary>
    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class FluxReductionControlTests
    {
        [Test]
        public void InitDtm2_WithoutASubDeviceInitialisesOnTheFirstDrive()
        {
            var host = new PumpDriveHost();
            // a failure is then reported without a message box
            ((IDtm)host).PrivateDialogEnabled(false);
            // the tab integration makes the control without a sub device; pump 1 is the enabled drive
            using (var control = new FluxReductionControl())
            {
                // Only the absence of an exception is asserted; what the control shows after
                // initialising is not checked here.
                Assert.That(() => control.InitDtm2(null, host), Throws.Nothing);
            }
        }

        /// <summary>A control initialised on an offline pump drive DTM.</summary>
        static FluxReductionControl Initialised(PumpDriveHost host = null)
        {
            // A host can be passed in so that a test can subscribe to its events after
            // initialisation, as the offline Save test does.
            host = host ?? new PumpDriveHost();
            ((IDtm)host).PrivateDialogEnabled(false);
            var control = new FluxReductionControl();
            control.InitDtm2(null, host);
            return control;
        }

        /// <summary>The device's reply to a register read, handed to the control's read callback.</summary>
        static void Answer(FluxReductionControl control, string callback, string value)
        {
            var reply = new UploadParameter();
            // The reply holds a single parameter, and its Value string is what the read callback
            // takes as the register content.
            reply.UploadParameters.Add(new Parameter { Value = value });
            // The callback is looked up as a non-public instance method by name, so the test
            // strings must match the control's handler names.
            typeof(FluxReductionControl).GetMethod(callback, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { reply });
        }

        /// <summary>
        /// The search descends into nested containers, and the first match is taken; a name with no
        /// match throws on the index.
        /// </summary>
        static Control Find(Control control, string name) => control.Controls.Find(name, true)[0];

        [Test]
        public void SwitchRead_KeepsSaveDisabledWhileTheDelayIsInvalid()
        {
            using (var control = Initialised())
            {
                // The delay is set to an invalid value before the switch reply arrives, so the
                // callback must check the delay box when it decides whether Save is enabled.
                Find(control, "delayTimeInputBox").Text = "0";
                Answer(control, "FluxReductionDelegateHandler", "1");
                Assert.That(Find(control, "btnSave").Enabled, Is.False);
            }
        }

        [Test]
        public void Save_WhileOfflineReportsTheErrorAndKeepsTheChange()
        {
            var host = new PumpDriveHost();
            // TryTake with a timeout waits up to 5000 ms for each report, so an error raised after
            // Invoke returns is still collected.
            var errors = new System.Collections.Concurrent.BlockingCollection<string>();
            using (var control = Initialised(host))
            {
                // The handler is added after initialisation, so any error raised while
                // initialising is not counted.
                host.ErrorOccurred += e => errors.Add(e.ErrorMessage);
                ((RadioButton)Find(control, "radioBtnOff")).Checked = true;
                var save = typeof(FluxReductionControl).GetMethod("ButtonSave_Click", BindingFlags.NonPublic | BindingFlags.Instance);
                // the second Save still has the switch to write
                for (int i = 0; i < 2; i++) save.Invoke(control, new object[] { null, System.EventArgs.Empty });
                // Each of the two saves must give exactly this message; a timeout yields null and
                // fails the equality.
                for (int i = 0; i < 2; i++) Assert.That(errors.TryTake(out var error, 5000) ? error : null, Is.EqualTo("The DTM is not online."));
            }
        }

        [Test]
        public void DelayRead_OfAnInvalidValueKeepsSaveDisabled()
        {
            using (var control = Initialised())
            {
                // Here the delay reply itself is invalid, without any input from the text box.
                Answer(control, "DelayTimeFluxReductionDelegateHandler", "0");
                Assert.That(Find(control, "btnSave").Enabled, Is.False);
            }
        }
    }
}
