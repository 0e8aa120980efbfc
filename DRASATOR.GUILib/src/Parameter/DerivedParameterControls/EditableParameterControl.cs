/*
 * Serves as the base class for editable parameter row controls. It keeps the view model given to
 * the constructor, rejecting null, and derives Valid and Modified from its IsInvalid and
 * IsModified flags. It supplies the invalid and modified icon images from the kernel's
 * localization resources. It also defines the message ID that CombiParameterControl writes into a
 * Return key message while its list is open.
 */
using DRASATOR.BusinessModel.ViewModels.ParameterViewModels;
using System;
using System.Drawing;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.GUILib.Parameter.DerivedParameterControls
{
    public abstract class EditableParameterControl : ParameterControl
    {
        public const int SKIP_SAVE_MESSAGE_ID = 1001;
        private readonly EditableParameterViewModel mEditableParameterViewModel;

        protected EditableParameterControl(EditableParameterViewModel editableParameterViewModel, IKernel kernel)
          : base(editableParameterViewModel, kernel)
        {
            mEditableParameterViewModel = editableParameterViewModel ?? throw new ArgumentNullException("editableParameterViewModel");
        }

        /// <summary>
        /// Each read calls GetResImage again; CombiParameterControl reads it once and assigns it to
        /// its icon.
        /// </summary>
        protected Image InvalidIconImage
        {
            get
            {
                return Kernel.Localization.GetResImage(Config.DefaultImageResource + "InvalidValue.ico");
            }
        }

        protected Image ModifiedIconImage
        {
            get
            {
                return Kernel.Localization.GetResImage(Config.DefaultImageResource + "ValueIsChangedByUser.ico");
            }
        }

        /// <summary>
        /// Does nothing here; derived controls override it to set up bindings and tooltips.
        /// </summary>
        public override void Init()
        {
        }

        public override bool Valid
        {
            get
            {
                return !mEditableParameterViewModel.IsInvalid;
            }
        }

        public override bool Modified
        {
            get
            {
                return mEditableParameterViewModel.IsModified;
            }
        }
    }
}
