/*
 * Adds a units tab to the settings dialog. The tab holds one UserUnitControl per dimension that
 * has units, stacked vertically. A "use device units" check box is added when the unit manager
 * reports a unit parameter. The tab is added only when dimensions exist. Choosing a unit in a
 * combo box stores it as the dimension's UserSelectedUnit and enables Apply. Ticking the check box
 * sets DeviceUnitsON immediately and disables the combo boxes. Applying and persisting the choices
 * is left to the window that owns this control.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib;
using DRASATOR.PumpControlDeviceControlsLib.UserUnitControl;
using DRASATOR.DeviceControlsLib.AbstractDiviceControls;
using Ixmetia.DTMKit.DeviceDescription;
using Ixmetia.DTMKit.Localisation;

namespace DRASATOR.PumpControlDeviceControlsLib.SettingsControl
{
    public class SettingsControl : DRASATOR.DeviceControlsLib.AbstractDiviceControls.Settings
    {
        private const int POSITION_LEFT = 15;
        private const int SIZE_WIDTH = 200;

        UnitManager mUnitManager = null;
        TabPage mUserUnitTabPage = null;
        /// <summary>
        /// Holds only the last created unit control; every control is also added to the tab page.
        /// </summary>
        UserUnitControl.UserUnitControl mUnitControl = null;

        public SettingsControl(int _timerInterval, string _drasatorLogoFile, UnitManager _unitManager, TabPage _unitTabPage)
            : base(_timerInterval, _drasatorLogoFile)
        {
            mUnitManager = _unitManager;
            mUserUnitTabPage = _unitTabPage;

            // Must run before the check box is added, because EnableCheckBox only reaches unit
            // controls already on the page.
            InitUserUnitTabPage();
            if (mUnitManager.UnitParameterAvailable)
            {
                AddUseDeviceUnitCheckBox(mUserUnitTabPage);
            }

            AddUserUnitTabPageToTabControl();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void AddUseDeviceUnitCheckBox(TabPage userUnitPage)
        {
            CheckBox checkBoxUseSensorUnit = new CheckBox();
            // Width is fixed at SIZE_WIDTH; the default height is kept.
            checkBoxUseSensorUnit.Size = new Size(SIZE_WIDTH, checkBoxUseSensorUnit.Height);
            string strDeviceUnits = Ixmetia.DTMKit.Localisation.Manager.GetResString(DTMLib.Config.DefaultResource + "LBL_SETTINGS_CONTROL_COMBOBOX_TEXT");
            checkBoxUseSensorUnit.Text = strDeviceUnits;
            checkBoxUseSensorUnit.Checked = mUnitManager.DeviceUnitsON;
            // Combo boxes start disabled when device units are on.
            EnableCheckBox(!checkBoxUseSensorUnit.Checked);
            checkBoxUseSensorUnit.Click += new EventHandler(OnComboBox_Click);

            userUnitPage.Controls.Add(checkBoxUseSensorUnit);
            // Places the box two box-heights above the tab control's height; for example, a height
            // of 300 and a box height of 20 give a Top of 260.
            checkBoxUseSensorUnit.Top = tabControl1.Height - checkBoxUseSensorUnit.Height * 2;
            checkBoxUseSensorUnit.Left = POSITION_LEFT;
        }

        // Enable / disable the combobox controls
        private void EnableCheckBox(bool onoff)
        {
            UserUnitControl.UserUnitControl uc;
            // Only UserUnitControl children are switched; the check box on the same page is
            // skipped by the cast.
            foreach (Control c in mUserUnitTabPage.Controls)
            {
                uc = c as UserUnitControl.UserUnitControl;
                if (uc != null)
                {
                    uc.mComboBoxUnitValues.Enabled = onoff;
                }
            }
        }

        private void InitUserUnitTabPage()
        {
            if (mUnitManager.UserVariableDimensions.Count > 0)
            {
                mUserUnitTabPage.Text = Ixmetia.DTMKit.Localisation.Manager.GetResString(DTMLib.Config.DefaultResource + "LBL_SETTINGS_CONTROL_PAGE_UNITS");
                ICollection userVariableDimensions = mUnitManager.UserVariableDimensions.Values;
                int unitControlIndex = 0;
                if (userVariableDimensions != null)
                {
                    foreach (UserSelectionDimension userSelectionDimension in userVariableDimensions)
                    {
                        if (userSelectionDimension != null)
                        {
                            ArrayList unitValues = null;
                            // Dimensions without units get no control and do not advance
                            // unitControlIndex, so no gap is left.
                            if (userSelectionDimension.Units.Count > 0)
                            {
                                unitValues = new ArrayList(userSelectionDimension.Units.Count);
                                ICollection units = userSelectionDimension.Units.Values;
                                foreach (UserSelectionUnit userSelectedUnit in units)
                                {
                                    unitValues.Add(userSelectedUnit.Label.Text.Value);
                                }

                                // Reverses the label order; for example, labels [a, b, c] become
                                // [c, b, a].
                                string[] sorteUnitsValues = new string[unitValues.Count];
                                for (int i = 0; i < unitValues.Count; i++)
                                {
                                    sorteUnitsValues[i] = (string)unitValues[unitValues.Count - i - 1];
                                }

                                // Uses the current active unit, or the dimension's default unit
                                // when none is active.
                                UserSelectionUnit activeUnitLabel = GetCurrentActiveUserUnit(userSelectionDimension);

                                mUnitControl = new UserUnitControl.UserUnitControl(userSelectionDimension.Label.Text.Value,
                                    sorteUnitsValues, activeUnitLabel.Label.Text.Value);
                                // Stacks the controls; with the designer height of 30, the tops
                                // are 0, 30, 60 and so on.
                                mUnitControl.Top = unitControlIndex * mUnitControl.Height;
                                mUserUnitTabPage.Controls.Add(mUnitControl);

                                unitControlIndex++;

                                // Attached after the constructor has preselected the value, so the
                                // initial selection does not enable Apply.
                                mUnitControl.mComboBoxUnitValues.SelectedIndexChanged += new EventHandler(ComboBoxUnitValues_SelectedIndexChanged);
                            }
                        }
                    }
                }
            }
        }

        private UserSelectionUnit GetCurrentActiveUserUnit(UserSelectionDimension dim)
        {
            if (dim.CurrentActiveUserUnit != null)
            {
                return dim.CurrentActiveUserUnit;
            }
            else
            {
                return dim.DefaultUnit() as UserSelectionUnit;
            }
        }

        /// <summary>
        /// Uses the same dimension-count test as InitUserUnitTabPage, so an empty tab is never
        /// shown.
        /// </summary>
        private void AddUserUnitTabPageToTabControl()
        {
            if (mUnitManager.UserVariableDimensions.Count > 0)
            {
                tabControl1.Controls.Add(mUserUnitTabPage);
            }
        }

        /// <summary>
        /// The sender's dimension is not identified. Every dimension with a unit whose label equals
        /// the selected text gets that unit as UserSelectedUnit, and the first match per dimension
        /// wins.
        /// </summary>
        private void ComboBoxUnitValues_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (mUnitManager.UserVariableDimensions.Count > 0)
            {
                System.Collections.ICollection userVariableDimensions = mUnitManager.UserVariableDimensions.Values;
                if (userVariableDimensions != null)
                {
                    foreach (UserSelectionDimension userSelectionDimension in userVariableDimensions)
                    {
                        if (userSelectionDimension != null)
                        {
                            if (userSelectionDimension.Units.Count > 0)
                            {
                                System.Collections.ICollection units = userSelectionDimension.Units.Values;
                                foreach (UserSelectionUnit userSelectedUnit in units)
                                {
                                    if (string.Compare(Convert.ToString((sender as ComboBox).SelectedItem), userSelectedUnit.Label.Text.Value) == 0)
                                    {
                                        userSelectionDimension.UserSelectedUnit = userSelectedUnit;
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Apply is enabled even when no label matched.
            btnApply.Enabled = true;
        }

        /// <summary>
        /// DeviceUnitsON on the shared unit manager changes at once, before Apply. Apply is enabled
        /// only when the box becomes checked.
        /// </summary>
        private void OnComboBox_Click(object sender, EventArgs e)
        {
            bool isChecked = (sender as CheckBox).Checked;
            mUnitManager.DeviceUnitsON = isChecked;
            EnableCheckBox(!isChecked);

            if (isChecked)
            {
                btnApply.Enabled = true;
            }
        }
    }
}
