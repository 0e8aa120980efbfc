/*
 * Shows a unit label next to a drop-down list of unit names. The constructor fills the list and
 * preselects the given unit, and the owner reads or hooks mComboBoxUnitValues directly.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using DRASATOR.DTMLib.Parameter;
using DRASATOR.DTMLib;

namespace DRASATOR.PumpControlDeviceControlsLib.UserUnitControl
{
    public class UserUnitControl : System.Windows.Forms.UserControl
    {
        private System.Windows.Forms.Label labelUnit;
        public System.Windows.Forms.ComboBox mComboBoxUnitValues;

        public UserUnitControl(string unit, string[] unitValues, string unitToSelect)
        {
            InitializeComponent();

            InitLabel(unit);
            InitComboBoxValues(unitValues);
            SelectComboBoxValue(unitToSelect);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        private void InitLabel(string labelText)
        {
            labelUnit.Text = labelText;
        }

        private void InitComboBoxValues(string[] values)
        {
            // A null or empty array leaves the list empty.
            if (values != null && values.Length > 0)
            {
                mComboBoxUnitValues.Items.AddRange(values);
            }
        }

        private void SelectComboBoxValue(string unit)
        {
            // An unknown unit name leaves nothing selected instead of throwing; the DropDownList
            // style limits users to the listed names.
            if (mComboBoxUnitValues.Items.Contains(unit))
            {
                mComboBoxUnitValues.SelectedItem = unit;
            }
        }

		#region Component Designer generated code
		
        private void InitializeComponent()
        {
            this.labelUnit = new System.Windows.Forms.Label();
            this.mComboBoxUnitValues = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();
            // 
            // labelUnit
            // 
            this.labelUnit.AutoSize = true;
            this.labelUnit.Location = new System.Drawing.Point(13, 12);
            this.labelUnit.Name = "labelUnit";
            this.labelUnit.Size = new System.Drawing.Size(24, 13);
            this.labelUnit.TabIndex = 0;
            this.labelUnit.Text = "unit";
            // 
            // mComboBoxUnitValues
            // 
            this.mComboBoxUnitValues.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.mComboBoxUnitValues.ImeMode = System.Windows.Forms.ImeMode.Off;
            this.mComboBoxUnitValues.Location = new System.Drawing.Point(150, 9);
            this.mComboBoxUnitValues.Name = "mComboBoxUnitValues";
            this.mComboBoxUnitValues.Size = new System.Drawing.Size(84, 21);
            this.mComboBoxUnitValues.TabIndex = 1;
            // 
            // UserUnitControl
            // 
            this.Controls.Add(this.mComboBoxUnitValues);
            this.Controls.Add(this.labelUnit);
            this.Name = "UserUnitControl";
            this.Size = new System.Drawing.Size(250, 30);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
		
        #endregion
    }
}
