/*
 * Checks that the alert tab page does not raise its acknowledged event when the device answers an
 * acknowledge request with an error. Each case builds an offline pump drive host and loads a
 * one-menu parameter binary with two register descriptors into the first pump's device view. It
 * then opens the page on the kit's instance data set and passes a failure reply by reflection
 * straight to one of the page's non-public acknowledge callbacks. Both callbacks go through the
 * same setup and are judged by the same flag.
 */
using System.Reflection;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.IDTMLib.BinaryLoading;
using DRASATOR.PumpDriveLib.Devices;
using DRASATOR.PumpDriveLib.Loader;
using DRASATOR.PumpDriveLib.OCX.DeviceAlertsControls;
using Ixmetia.ProtocolContract;
using Jigfdt.Fdt100;
using NUnit.Framework;
using Label = Ixmetia.Common.Localization.Label;

namespace PumpDrive.Tests
{
    /// <summary>
    /// The page is a Windows Forms control, so the fixture runs its tests on a single-threaded
    /// apartment thread.
    /// </summary>
    [TestFixture, Apartment(System.Threading.ApartmentState.STA)]
    public class DeviceAlertTabPageContentTests
    {
        /// <summary>
        /// Each case names a non-public instance method of the page, so the string must match the
        /// method name exactly or the reflection lookup below finds nothing.
        /// </summary>
        [TestCase("AcknowledgeSingleDelegateHandler")]
        [TestCase("AcknowledgeAllDelegateHandler")]
        public void AcknowledgeRejectedByTheDevice_IsNotReportedAsAcknowledged(string callback)
        {
            var host = new PumpDriveHost();
            ((IDtm)host).PrivateDialogEnabled(false);
            // The cast to the concrete kernel is what exposes the device type and its pump sub
            // devices.
            var kernel = (DRASATOR.PumpDriveLib.Engine.Kernel)host.Kernel;
            var pump = kernel.DRASATORDeviceType.GetDRASATORSubDevice((int)PumpDriveSubDeviceIndexes.PUMP1);
            // the pump's alarm and warning registers, from a parameter binary
            var b = new ParameterBinaryBuilder { MenuTexts = new[] { "A" }, ParameterTexts = new[] { "Alarm", "Warning" } };
            b.Menu(0, 0, 0, 1);
            b.Descriptor(0, 0, 0x08, true, 0, 0, 0, 0x4442);
            b.Descriptor(0, 0, 0x08, false, 0, 0, 0, 0x4444);
            // The built binary is attached to the view, so the loader on the next line parses it
            // into the parameter manager for this pump.
            var view = new DeviceView(pump, "PUMP 1", new Label(kernel.Localization, "PUMP 1", ""), new Label(kernel.Localization, "1", "")) { Binary = new DeviceBinary { ParameterFile = b.Build() } };
            new BinaryParameterLoader().Parse(((DRASATOR.DTMLib.Parameters)kernel.Configuration.Parameters).DRASATORManager, view);
            // the progress is reported to the test instead of a frame
            kernel.Progress.ProgressChangedEvent += (value, enabled) => { };
            var dataSet = ((Ixmetia.DTMKit.DeviceDescription.Parameters)kernel.Configuration.Parameters).Manager.InstanceDataSet;
            // The page is disposed at the end of the block, after the assertion has run.
            using (var page = new DeviceAlertTabPageContent(dataSet, host, kernel, pump))
            {
                bool acknowledged = false;
                // The flag turns true only if the page raises AlarmsAcknowleged while handling the
                // reply.
                page.AlarmsAcknowleged += (s, e) => acknowledged = true;
                // the device's reply to the acknowledge request carries an error
                var reply = new AcknowledgeFailure();
                reply.Errors.Add(new Error { ErrorMessage = "rejected" });
                // The reply carries one error, so the callback sees a rejected acknowledge rather
                // than a success.
                typeof(DeviceAlertTabPageContent).GetMethod(callback, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(page, new object[] { reply });
                Assert.That(acknowledged, Is.False);
            }
        }
    }
}
