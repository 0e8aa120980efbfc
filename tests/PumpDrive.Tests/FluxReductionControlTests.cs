using System.Reflection;
using System.Windows.Forms;
using DRASATOR.PumpDriveLib.OCX;
using Ixmetia.ProtocolContract;
using Jigfdt.Fdt100;
using NUnit.Framework;

namespace PumpDrive.Tests
{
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
                Assert.That(() => control.InitDtm2(null, host), Throws.Nothing);
            }
        }

        /// <summary>A control initialised on an offline pump drive DTM.</summary>
        static FluxReductionControl Initialised()
        {
            var host = new PumpDriveHost();
            ((IDtm)host).PrivateDialogEnabled(false);
            var control = new FluxReductionControl();
            control.InitDtm2(null, host);
            return control;
        }

        /// <summary>The device's reply to a register read, handed to the control's read callback.</summary>
        static void Answer(FluxReductionControl control, string callback, string value)
        {
            var reply = new UploadParameter();
            reply.UploadParameters.Add(new Parameter { Value = value });
            typeof(FluxReductionControl).GetMethod(callback, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { reply });
        }

        static Control Find(Control control, string name) => control.Controls.Find(name, true)[0];

        [Test]
        public void SwitchRead_KeepsSaveDisabledWhileTheDelayIsInvalid()
        {
            using (var control = Initialised())
            {
                Find(control, "delayTimeInputBox").Text = "0";
                Answer(control, "FluxReductionDelegateHandler", "1");
                Assert.That(Find(control, "btnSave").Enabled, Is.False);
            }
        }

        [Test]
        public void DelayRead_OfAnInvalidValueKeepsSaveDisabled()
        {
            using (var control = Initialised())
            {
                Answer(control, "DelayTimeFluxReductionDelegateHandler", "0");
                Assert.That(Find(control, "btnSave").Enabled, Is.False);
            }
        }
    }
}
