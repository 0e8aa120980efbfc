/*
 * Shows the root menu's selectable parameter descriptors in a read-only grid and lets the user
 * pick one row. Each row's Tag carries its descriptor, so the OK handler can read the chosen row
 * back into SelectedParameterDescriptor before closing. Cancel closes with the Cancel result from
 * the button and leaves the property null. Button and column texts come from the localization
 * manager, through the resource manager built in InitializeComponent.
 */
using DRASATOR.BusinessModel.ViewModels;
using DRASATOR.DeviceDescription;
using Ixmetia.Common.Localization;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DRASATOR.GUILib.RootMenu
{
    public class AddParameterDescriptorDialog : Form
    {
        private readonly ILocalizationManager mLocalization;
        private IContainer components;
        private Button mCancelButton;
        private Button mOKButton;
        private ResourceManagerSetter resourceManagerSetter1;
        private DataGridView mDataGridView;
        private DataGridViewTextBoxColumn MenuNumber;
        private DataGridViewTextBoxColumn MenuText;

        public AddParameterDescriptorDialog(ILocalizationManager localization, RootMenuViewModel rootMenuViewModel)
        {
            // The check must come before InitializeComponent, because that method builds its
            // resource manager from mLocalization.
            mLocalization = localization ?? throw new ArgumentNullException("localization");

            InitializeComponent();

            this.Icon = rootMenuViewModel.ManufacturerIcon;
            AddSelectableParametersToGrid(rootMenuViewModel.SelectableParameters);
        }

        /// <summary>
        /// Null unless OK was pressed with exactly one row selected.
        /// </summary>
        public ParameterDescriptor SelectedParameterDescriptor { get; private set; }

        private void AddSelectableParametersToGrid(IEnumerable<ParameterDescriptor> parameterDescriptors)
        {
            foreach (var parameterDescriptor in parameterDescriptors)
            {
                mDataGridView.Rows.Add(parameterDescriptor.MenuNumber.Trim(), parameterDescriptor.Label.Text.Value);
                // The row just added is always the last one, so this index attaches the descriptor
                // to that row.
                mDataGridView.Rows[mDataGridView.Rows.Count - 1].Tag = parameterDescriptor;
            }

            mDataGridView.AutoResizeColumns();
        }

        private DataGridViewRow GetSelectedRow()
        {
            var dataGridViewSelectedRowCollection = mDataGridView.SelectedRows;
            if (dataGridViewSelectedRowCollection.Count == 1)
            {
                return dataGridViewSelectedRowCollection[0];
            }

            return null;
        }

        private void OKButtonClickEventHandler(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
            var selectedRow = GetSelectedRow();
            // OK still returns DialogResult.OK when no row is selected, so callers must check this
            // property for null.
            SelectedParameterDescriptor = selectedRow != null ? selectedRow.Tag as ParameterDescriptor : null;
            Close();
        }

        private void CancelButtonClickEventHandler(object sender, EventArgs e)
        {
            Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(AddParameterDescriptorDialog));
            mCancelButton = new Button();
            mOKButton = new Button();
            resourceManagerSetter1 = new ResourceManagerSetter();
            mDataGridView = new DataGridView();
            MenuNumber = new DataGridViewTextBoxColumn();
            MenuText = new DataGridViewTextBoxColumn();
            resources = new LocalizationManagerResourceManager(mLocalization, typeof(AddParameterDescriptorDialog));
            ((ISupportInitialize)mDataGridView).BeginInit();
            SuspendLayout();
            // 
            // mCancelButton
            // 
            resources.ApplyResources(mCancelButton, "mCancelButton");
            mCancelButton.DialogResult = DialogResult.Cancel;
            mCancelButton.Name = "mCancelButton";
            mCancelButton.UseVisualStyleBackColor = true;
            mCancelButton.Click += CancelButtonClickEventHandler;
            // 
            // mOKButton
            // 
            resources.ApplyResources(mOKButton, "mOKButton");
            mOKButton.Name = "mOKButton";
            mOKButton.UseVisualStyleBackColor = true;
            mOKButton.Click += OKButtonClickEventHandler;
            // 
            // mDataGridView
            // 
            mDataGridView.AllowUserToAddRows = false;
            mDataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            mDataGridView.BackgroundColor = SystemColors.ButtonFace;
            mDataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            mDataGridView.Columns.AddRange(new DataGridViewColumn[] { MenuNumber, MenuText });
            resources.ApplyResources(mDataGridView, "mDataGridView");
            mDataGridView.MultiSelect = false;
            mDataGridView.Name = "mDataGridView";
            mDataGridView.RowHeadersVisible = false;
            mDataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            // 
            // MenuNumber
            // 
            resources.ApplyResources(MenuNumber, "MenuNumber");
            MenuNumber.Name = "MenuNumber";
            MenuNumber.ReadOnly = true;
            // 
            // MenuText
            // 
            resources.ApplyResources(MenuText, "MenuText");
            MenuText.Name = "MenuText";
            MenuText.ReadOnly = true;
            // 
            // AddParameterDescriptorDialog
            // 
            AcceptButton = mOKButton;
            resources.ApplyResources(this, "$this");
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = mCancelButton;
            Controls.Add(mDataGridView);
            Controls.Add(mOKButton);
            Controls.Add(mCancelButton);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AddParameterDescriptorDialog";
            ((ISupportInitialize)mDataGridView).EndInit();
            ResumeLayout(false);
        }
    }
}
