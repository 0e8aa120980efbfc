namespace DRASATOR.DeviceControlsLib.Dtm3Gui.SettingsControl
{
    partial class GuiParameterBase
    {
        protected System.Windows.Forms.ToolTip toolTip1;
        private System.ComponentModel.IContainer components;

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            this.SuspendLayout();
            //
            // GuiParameterBase
            //
            this.Name = "GuiParameterBase";
            this.ResumeLayout(false);
        }

        #endregion
    }
}
