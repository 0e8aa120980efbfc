using System.Drawing;
using System.Windows.Forms;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.GUILib.ListControl;
using Ixmetia.Common.Dispatching;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Engine;
using BusinessModel.Tests;
using Moq;
using NUnit.Framework;

namespace DeviceControlsLib.Tests
{
    /// <summary>The parameter view's parts from DRASATOR.GUILib on the sample description.</summary>
    [TestFixture]
    public class ParameterViewPartsTests
    {
        private class EnterKeyList : ParameterListControl
        {
            public EnterKeyList(ParameterUIViewModel viewModel, IKernel kernel, IParameterManager manager) : base(viewModel, kernel, manager, Color.White) { }

            public bool PressEnter()
            {
                var msg = new Message();
                return ProcessCmdKey(ref msg, Keys.Return);
            }
        }

        [Test]
        public void EnterBeforeAnyMenuIsSelectedDoesNotThrow()
        {
            var kernel = SampleModel.Kernel();
            var manager = SampleModel.Manager(kernel.Object, out DeviceInstance _);
            var viewModel = new ParameterUIViewModel(manager.GlobalEditDataSet, kernel.Object, manager, new Mock<IOnlineManager>().Object, new Mock<IDispatcher>().Object);
            using (var list = new EnterKeyList(viewModel, kernel.Object, manager))
            {
                Assert.DoesNotThrow(() => list.PressEnter());
            }
        }
    }
}
