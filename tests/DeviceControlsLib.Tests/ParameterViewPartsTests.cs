using System.Drawing;
using System.Windows.Forms;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using DRASATOR.DeviceDescription.ParameterDescriptors;
using DRASATOR.GUILib.ListControl;
using DRASATOR.GUILib.Parameter;
using DRASATOR.GUILib.Search;
using Ixmetia.Common.Dispatching;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;
using BusinessModel.Tests;
using Moq;
using NUnit.Framework;
using Label = Ixmetia.Common.Localization.Label;

namespace DeviceControlsLib.Tests
{
    /// <summary>The parameter view's parts from DRASATOR.GUILib on the sample description.</summary>
    [TestFixture]
    public class ParameterViewPartsTests
    {
        /// <summary>
        /// This subclass only exposes the protected ProcessCmdKey.
        /// </summary>
        private class EnterKeyList : ParameterListControl
        {
            public EnterKeyList(ParameterUIViewModel viewModel, IKernel kernel, IParameterManager manager) : base(viewModel, kernel, manager, Color.White) { }

            public bool PressEnter()
            {
                // An empty message is used; only the key argument is meant to matter.
                var msg = new Message();
                return ProcessCmdKey(ref msg, Keys.Return);
            }
        }

        /// <summary>
        /// This subclass calls the protected OnFormClosing without showing the dialog.
        /// </summary>
        private class ClosingSearchDialog : ParameterSearchDialog
        {
            public ClosingSearchDialog() : base(null, NullLocalizationManager.Instance) { }

            public bool Cancels(CloseReason reason)
            {
                // Cancel starts as false, so true afterwards means the dialog vetoed the close.
                var e = new FormClosingEventArgs(reason, false);
                OnFormClosing(e);
                return e.Cancel;
            }
        }

        [Test]
        public void EnterBeforeAnyMenuIsSelectedDoesNotThrow()
        {
            var kernel = SampleModel.Kernel();
            var manager = SampleModel.Manager(kernel.Object, out DeviceInstance _);
            var viewModel = new ParameterUIViewModel(manager.GlobalEditDataSet, kernel.Object, manager, new Mock<IOnlineManager>().Object, new Mock<IDispatcher>().Object);
            // Enter is pressed straight after construction, before any menu is selected.
            using (var list = new EnterKeyList(viewModel, kernel.Object, manager))
            {
                Assert.DoesNotThrow(() => list.PressEnter());
            }
        }

        [Test]
        public void AParameterOfAnEarlierFunctionStageChangingDoesNotReachTheDialog()
        {
            var kernel = SampleModel.Kernel();
            var manager = SampleModel.Manager(kernel.Object, out DeviceInstance device);
            var dataSet = manager.GlobalEditDataSet.GetDeviceDataSet(device);
            var onlineManager = new Mock<IOnlineManager>().Object;
            var dispatcher = new Mock<IDispatcher>().Object;
            var function = new FunctionParameterDescriptor { Label = new Label(NullLocalizationManager.Instance, "Calibrate") };
            var viewModel = new FunctionDialogViewModel(dataSet, kernel.Object, onlineManager, manager, function, dispatcher, false);
            // The dialog is built against the view model but never shown; disposing it ends the
            // test.
            using (new FunctionDialog(viewModel, kernel.Object))
            {
                var speed = new FloatParameterViewModel(dataSet, kernel.Object, onlineManager, manager, manager.GetParameter("P_Speed"), dispatcher, false);
                speed.Init();
                viewModel.EditableParameterViewModels.Add(speed);
                // The next stage's parameters replace it: the view model clears its collection.
                viewModel.EditableParameterViewModels.Clear();

                // Once the parameter has been removed, its change must not reach the dialog.
                Assert.DoesNotThrow(() => speed.DisplayValue = "5000");
            }
        }

        [Test]
        public void TheSearchDialogLetsTheApplicationExit()
        {
            using (var dialog = new ClosingSearchDialog())
            {
                // A dialog that cancelled this close would hold up Application.Exit.
                Assert.That(dialog.Cancels(CloseReason.ApplicationExitCall), Is.False);
            }
        }
    }
}
