/*
 * Modal dialog that lets the user pick one entry of a parameter's enumeration, with the entries
 * listed in ascending key order. SelectedIndex reports the position in that sorted list, not the
 * enumeration key, and the dialog result stays Cancel unless OK is pressed.
 */
using System;
using System.Collections;
using System.Windows.Forms;

using Ixmetia.DTMKit.DeviceDescription;


namespace DRASATOR.DTMLib.OCX
{
    public class SelectDefaultSetIndexDialog : Form
    {
        private Button button_ok;
		private System.Windows.Forms.ComboBox cbDefaultSetIndex;
		private System.Windows.Forms.Label label1;
        private Ixmetia.Common.Localization.ResourceManagerSetter resourceManagerSetter1;
        private System.ComponentModel.Container components = null;

        private readonly Ixmetia.Common.Localization.ILocalizationManager mLocalization;

	    public int SelectedIndex
	    {
	        // Returns -1 when nothing is selected, as when no parameter was given.
	        get { return cbDefaultSetIndex.SelectedIndex; }
	    }

        public SelectDefaultSetIndexDialog(Ixmetia.Common.Localization.ILocalizationManager localization, Ixmetia.DTMKit.DeviceDescription.Parameter resetDefaultParam)
		{
            mLocalization = localization ?? 
            throw new ArgumentNullException("localization");

            InitializeComponent();
		    ConfigureComboBox(resetDefaultParam);
            // Cancel is the default result, so closing the dialog any way other than OK yields
            // Cancel.
            DialogResult = DialogResult.Cancel;
        }

        /// <summary>
        /// fills combo box with values of parameter
        /// </summary>
        private void ConfigureComboBox(Ixmetia.DTMKit.DeviceDescription.Parameter param)
		{
			if (param != null) // if null no parameter reset index has been specified that isn't needed
			{
                var sortedValues = new ArrayList(param.Enum.Keys); // we allocate a list of keys
                sortedValues.Sort(); // here and sort
			    // The keys must be long values for this loop. Position i in the combo box belongs
			    // to the i-th smallest key; for example, keys 3, 1, 2 put key 1 at index 0 and key
			    // 2 at index 1.
			    foreach (long index in sortedValues)
			    {
			        var textLabel = param.Enum[index];
                    cbDefaultSetIndex.Items.Add(textLabel.Text.Value);
			    }
                // The first entry, which has the lowest key, is preselected.
                cbDefaultSetIndex.SelectedItem = cbDefaultSetIndex.Items[0];
			}
		}

        protected override void Dispose( bool disposing )
        {
            if( disposing )
            {
                if (components != null) 
                {
                    components.Dispose();
                }
            }
            base.Dispose( disposing );
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SelectDefaultSetIndexDialog));
            this.button_ok = new System.Windows.Forms.Button();
            this.cbDefaultSetIndex = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(mLocalization, typeof(SelectDefaultSetIndexDialog));
            this.SuspendLayout();
            // 
            // button_ok
            // 
            this.button_ok.DialogResult = System.Windows.Forms.DialogResult.OK;
            resources.ApplyResources(this.button_ok, "button_ok");
            this.button_ok.Name = "button_ok";
            this.button_ok.Click += new System.EventHandler(this.button_ok_Click);
            // 
            // cbDefaultSetIndex
            // 
            this.cbDefaultSetIndex.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            resources.ApplyResources(this.cbDefaultSetIndex, "cbDefaultSetIndex");
            this.cbDefaultSetIndex.Name = "cbDefaultSetIndex";
            // 
            // label1
            // 
            resources.ApplyResources(this.label1, "label1");
            this.label1.Name = "label1";
            // 
            // SelectDefaultSetIndexDialog
            // 
            this.AcceptButton = this.button_ok;
            resources.ApplyResources(this, "$this");
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cbDefaultSetIndex);
            this.Controls.Add(this.button_ok);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SelectDefaultSetIndexDialog";
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.TopMost = true;
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Close Dialog with OK Button
        /// </summary>
		private void button_ok_Click(object sender, System.EventArgs e)
		{
			DialogResult = DialogResult.OK;
			Close();
		}
    }
}
