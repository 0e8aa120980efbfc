using System.Windows.Forms;
using Label = System.Windows.Forms.Label;
using Ixmetia.Common.Localization;

namespace DRASATOR.GUILib
{
    partial class ViewNodeControl
    {
        /// <summary> 
        /// Erforderliche Designervariable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Verwendete Ressourcen bereinigen.
        /// </summary>
        /// <param name="disposing">True, wenn verwaltete Ressourcen gelöscht werden sollen; andernfalls False.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Vom Komponenten-Designer generierter Code

        /// <summary> 
        /// Erforderliche Methode für die Designerunterstützung.
        /// Der Inhalt der Methode darf nicht mit dem Code-Editor geändert werden.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ViewNodeControl));
            this.mExecuteButton = new System.Windows.Forms.Button();
            this.mViewNodeNameLabel = new System.Windows.Forms.Label();
            this.mBindingViewNodeViewModel = new BindingSource(this.components);
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            resources = new Ixmetia.Common.Localization.LocalizationManagerResourceManager(Localization, typeof(ViewNodeControl));
            ((System.ComponentModel.ISupportInitialize)(this.mBindingViewNodeViewModel)).BeginInit();
            this.SuspendLayout();
            // 
            // mExecuteButton
            // 
            resources.ApplyResources(this.mExecuteButton, "mExecuteButton");
            this.mExecuteButton.Name = "mExecuteButton";
            this.mExecuteButton.UseVisualStyleBackColor = true;
            this.mExecuteButton.Click += new System.EventHandler(this.ExecuteButtonClickEventHandler);
            // 
            // mViewNodeNameLabel
            // 
            resources.ApplyResources(this.mViewNodeNameLabel, "mViewNodeNameLabel");
            this.mViewNodeNameLabel.Name = "mViewNodeNameLabel";
            // 
            // resourceManagerSetter1
            // 
            this.resourceManagerSetter1.LocalizationManager = "Localization";
            // 
            // mBindingViewNodeViewModel
            // 
            this.mBindingViewNodeViewModel.AllowNew = false;
            this.mBindingViewNodeViewModel.DataSource = typeof(DRASATOR.BusinessModel.ViewModels.ViewNodeViewModel);
            // 
            // ViewNodeControl
            // 
            resources.ApplyResources(this, "$this");
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ScrollBar;
            this.Controls.Add(this.mViewNodeNameLabel);
            this.Controls.Add(this.mExecuteButton);
            this.Name = "ViewNodeControl";
            ((System.ComponentModel.ISupportInitialize)(this.mBindingViewNodeViewModel)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private Button mExecuteButton;
        private BindingSource mBindingViewNodeViewModel;
        private Label mViewNodeNameLabel;
        private Ixmetia.Common.Localization.ResourceManagerSetter resourceManagerSetter1;
    }
}
