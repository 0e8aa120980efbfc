/*
 * Checks that DTMSampleView02.InitDtm2 passes the edit data set to a view model built with only a
 * manager, so that %Value% info for P_Speed matches the data set's non-empty display value.
 */
using DRASATOR.BusinessModel;
using DRASATOR.DTMPumpDrive2Views;
using BusinessModel.Tests;
using NUnit.Framework;

namespace DeviceControlsLib.Tests
{
    /// <summary>The views of DRASATOR.DTMPumpDrive2Views on the sample description.</summary>
    [TestFixture]
    public class PumpDrive2ViewsTests
    {
        [Test]
        public void InitDtm2OnAFreshSampleView02GivesItsViewModelTheDataSet()
        {
            var kernel = SampleModel.Kernel();
            var manager = SampleModel.Manager(kernel.Object, out DeviceInstance device);
            var speed = manager.GetParameter("P_Speed");
            var viewModel = new DTMCommonViewViewModel(manager, null);
            using (var view = new DTMSampleView02(viewModel))
            {
                view.InitDtm2(manager.GlobalEditDataSet, null);

                // Not.Empty rules out a match where both sides are empty.
                Assert.That(viewModel.GetInfo(speed, "%Value%", device), Is.EqualTo(manager.GlobalEditDataSet.GetDisplayValue(speed, device)).And.Not.Empty);
            }
        }
    }
}
