namespace DRASATOR.GUILib.Parameter.DerivedParameterControls
{
    partial class FunctionExecutionControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FunctionExecutionControl));
            this.mExecuteButton = new System.Windows.Forms.Button();
            this.mParameterNameLabel = new System.Windows.Forms.Label();
            this.mBindingParameterViewModel = new System.Windows.Forms.BindingSource(this.components);
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(Localization, typeof(FunctionExecutionControl));
            ((System.ComponentModel.ISupportInitialize)(this.mBindingParameterViewModel)).BeginInit();
            this.SuspendLayout();
            // 
            // mExecuteButton
            // 
            resources.ApplyResources(this.mExecuteButton, "mExecuteButton");
            this.mExecuteButton.Name = "mExecuteButton";
            this.mExecuteButton.UseVisualStyleBackColor = true;
            this.mExecuteButton.Click += new System.EventHandler(this.ExecuteButtonClickEventHandler);
            // 
            // resourceManagerSetter1
            // 
            this.resourceManagerSetter1.LocalizationManager = "Localization";
            // 
            // mParameterNameLabel
            // 
            resources.ApplyResources(this.mParameterNameLabel, "mParameterNameLabel");
            this.mParameterNameLabel.Name = "mParameterNameLabel";
            // 
            // mBindingParameterViewModel
            // 
            this.mBindingParameterViewModel.AllowNew = false;
            this.mBindingParameterViewModel.DataSource = typeof(DRASATOR.BusinessModel.ViewModels.ParameterViewModels.FunctionParameterViewModel);
            // 
            // FunctionExecutionControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.Controls.Add(this.mParameterNameLabel);
            this.Controls.Add(this.mExecuteButton);
            this.Name = "FunctionExecutionControl";
            ((System.ComponentModel.ISupportInitialize)(this.mBindingParameterViewModel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button mExecuteButton;
        private System.Windows.Forms.BindingSource mBindingParameterViewModel;
        private System.Windows.Forms.Label mParameterNameLabel;
        private Ixmetia.Common.Localization.ResourceManagerSetter resourceManagerSetter1;
    }
}
