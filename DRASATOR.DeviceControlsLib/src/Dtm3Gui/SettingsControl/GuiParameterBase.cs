/*
 * Base for a settings row tied to one GUI parameter descriptor. The constructor stores the
 * localization manager, rejecting null, and the descriptor, which it does not check. Subclasses
 * fill the row from the descriptor, raise ValueChangedEvent when the user edits it, and push the
 * edit back through WriteCurrentValue.
 */
using System;
using System.Windows.Forms;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using Ixmetia.Common.Localization;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.SettingsControl
{
    public abstract partial class GuiParameterBase : UserControl
    {
        protected GuiParameterBase(ILocalizationManager localization, GuiParameterDescriptor guiParameterDescriptor)
        {
            Localization = localization ?? throw new ArgumentNullException("localization");
            ParameterDescriptor = guiParameterDescriptor;
            InitializeComponent();
        }

        protected GuiParameterDescriptor ParameterDescriptor { get; }

        protected bool Modified { get; set; }

        protected ILocalizationManager Localization { get; }

        public abstract event Action ValueChangedEvent;

        protected abstract void SetNameAndToolTip();

        protected abstract void ReadCurrentValue();

        public abstract void WriteCurrentValue();
    }
}
