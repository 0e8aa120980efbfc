using DRASATOR.PumpDriveLib.OCX;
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
    }
}
