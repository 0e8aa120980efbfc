namespace DRASATOR.GUILib.Parameter.DerivedParameterControls
{
    partial class BitMaskParameterControl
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(BitMaskParameterControl));
            this.mLabelParameterName = new System.Windows.Forms.Label();
            this.mBindingViewModel = new System.Windows.Forms.BindingSource(this.components);
            this.mEditButton = new System.Windows.Forms.Button();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(Localization, typeof(BitMaskParameterControl));
            ((System.ComponentModel.ISupportInitialize)(this.mBindingViewModel)).BeginInit();
            this.SuspendLayout();
            // 
            // mLabelParameterName
            // 
            resources.ApplyResources(this.mLabelParameterName, "mLabelParameterName");
            this.mLabelParameterName.Name = "mLabelParameterName";
            // 
            // mEditButton
            // 
            resources.ApplyResources(this.mEditButton, "mEditButton");
            this.mEditButton.Name = "mEditButton";
            this.mEditButton.UseVisualStyleBackColor = true;
            this.mEditButton.Click += new System.EventHandler(this.EditButtonClickEventHandler);
            // 
            // resourceManagerSetter1
            // 
            this.resourceManagerSetter1.LocalizationManager = "Localization";
            // 
            // BitMaskParameterControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.mLabelParameterName);
            this.Controls.Add(this.mEditButton);
            this.Name = "BitMaskParameterControl";
            ((System.ComponentModel.ISupportInitialize)(this.mBindingViewModel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Label mLabelParameterName;
        private System.Windows.Forms.BindingSource mBindingViewModel;
        private System.Windows.Forms.Button mEditButton;
        private Ixmetia.Common.Localization.ResourceManagerSetter resourceManagerSetter1;
    }
}
