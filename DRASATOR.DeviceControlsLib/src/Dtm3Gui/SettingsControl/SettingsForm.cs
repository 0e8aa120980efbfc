/*
 * Runs a modal settings dialog that builds one control per GUI parameter descriptor and stacks
 * them vertically in a panel. Each control's type comes from the ControlType attribute on its
 * descriptor's class and is resolved against DeserializationPath. Any value change enables Apply.
 * Apply and OK write every control's current value, and OK and Cancel unhook the change handlers
 * before closing. InitDtm2 stores the business object, builds the controls, and blocks in
 * ShowDialog until the form closes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ixmetia.Common;
using DRASATOR.BusinessModel;
using DRASATOR.BusinessModel.Parameter;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DeviceControlsLib.GuiDescription.GuiParameters;
using DRASATOR.DTMLib.OCX;
using Ixmetia.Common.ExtensionMethods;
using DRASATOR.GUILib;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.SettingsControl
{
    public partial class SettingsForm : Form, IDtm2Component
    {
        private DTMBObase mBo;
        private readonly ILocalizationManager mLocalization;
        private readonly GuiParametersCollectionDescriptor mGuiParamsDescroptor;
        private readonly List<GuiParameterBase> InstantiatedGuiControls;
        /// <summary>
        /// Vertical gap, in pixels, above the first control and between stacked controls.
        /// </summary>
        private const int SPACE_BETWEEN_CONTROLS = 25;
        /// <summary>
        /// Left margin, in pixels, for every control inside the panel.
        /// </summary>
        private const int SPACE_TO_FORM_LEFT = 10;

        private string DeserializationPath { get; set; }

        public SettingsForm(ILocalizationManager localization, GuiParametersCollectionDescriptor guiDescriptor, string drasatorIconFile, string deserializationPath)
        {
            // Localization is mandatory because each created control is constructed with it.
            mLocalization = localization ?? throw new ArgumentNullException(nameof(localization));
            DeserializationPath = deserializationPath;
            InitializeComponent();
            Font = KSBUIStyles.BodyFont;
            // Loads the window icon from a file path, and the Icon constructor throws if that file
            // cannot be read.
            Icon = new Icon(drasatorIconFile);
            mGuiParamsDescroptor = guiDescriptor;
            InstantiatedGuiControls = new List<GuiParameterBase>();
        }

        private void InitializeGuiControls()
        {
            // An empty descriptor list shows lblInfo instead of controls.
            if ((mGuiParamsDescroptor != null) && (mGuiParamsDescroptor.GuiParametersDescription.Count > 0))
            {
                // Y positions accumulate, so controls with heights 30 and 40 land at 25 and 80,
                // and the next would go at 145.
                var nextControlsLocation = SPACE_BETWEEN_CONTROLS;
                var row = 0;
                foreach (var guiParameterDescriptor in mGuiParamsDescroptor.GuiParametersDescription)
                {
                    GuiParameterBase control = CreateGuiControl(guiParameterDescriptor);
                    if (control != null)
                    {
                        InstantiatedGuiControls.Add(control);
                        control.ValueChangedEvent += GuiControl_ValueChangedHandler;
                        control.Location = new Point(SPACE_TO_FORM_LEFT, nextControlsLocation);
                        mPanelSettingsParameter.Controls.Add(control);
                        nextControlsLocation += control.Height + SPACE_BETWEEN_CONTROLS;
                        row++;
                    }
                }
            }
            else
            {
                lblInfo.Visible = true;
            }
        }

        private GuiParameterBase CreateGuiControl(GuiParameterDescriptor descriptor)
        {
            try
            {
                // Looks up the attribute on the descriptor's runtime type, including inherited
                // attributes, and uses only the first one found.
                Type type = descriptor.GetType();
                var controlType = type.GetCustomAttributes(typeof(ControlType), true);
                if (controlType.Length > 0)
                {
                    // Resolves the named type relative to DeserializationPath. A null result
                    // yields no control for this descriptor.
                    type = ((ControlType)controlType[0]).FullQualifiedName.GetTypeFromPath(DeserializationPath);
                    if (type != null)
                    {
                        // The control type needs a constructor taking the localization manager and
                        // the descriptor.
                        return (GuiParameterBase)Activator.CreateInstance(type, mLocalization, descriptor);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors go through mBo, which InitDtm2 assigns before building controls. The
                // failing descriptor is then skipped.
                mBo.Kernel.OnError("Error on create GUI parameter control", ex);
            }

            return null;
        }

        private void RegisterDeregisterControlEvents(bool doRegister)
        {
            foreach (var control in InstantiatedGuiControls)
            {
                if (doRegister)
                {
                    control.ValueChangedEvent += GuiControl_ValueChangedHandler;
                }
                else
                {
                    control.ValueChangedEvent -= GuiControl_ValueChangedHandler;
                }
            }
        }

        private void GuiControl_ValueChangedHandler()
        {
            // Apply stays enabled until ButtonApply_Click disables it again after writing values.
            btnApply.Enabled = true;
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            // Values are written first and then the form closes through the same path as Cancel.
            ApplyChanges();
            Cancel();
        }

        private void ButtonApply_Click(object sender, EventArgs e)
        {
            ApplyChanges();
            (sender as Button).Enabled = false;
        }

        private void ApplyChanges()
        {
            foreach (var control in InstantiatedGuiControls)
            {
                control.WriteCurrentValue();
            }
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            Cancel();
        }

        private void Cancel()
        {
            // Change handlers are removed before closing, so the controls no longer call back into
            // this form.
            PrepareToReleaseDTM2();
            Close();
        }

        public void InitDtm2(IParameterDataSetBase dataSet, DTMBObase bo)
        {
            mBo = bo;

            InitializeGuiControls();
            // Modal, so InitDtm2 returns only after the user closes the form.
            ShowDialog();
        }

        void IDtm2Component.OnlineStateChanged(bool isOnline)
        {
        }

        public void PrepareToReleaseDTM2()
        {
            RegisterDeregisterControlEvents(false);
        }

        /// <summary>
        /// Returns a new empty list on every access, so this form exposes no child components.
        /// </summary>
        List<IDtm2Component> IDtm2Component.Childs => new List<IDtm2Component>();
    }
}
