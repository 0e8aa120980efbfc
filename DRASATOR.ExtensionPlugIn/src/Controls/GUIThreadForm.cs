using System.ComponentModel;
using System.Windows.Forms;

namespace DRASATOR.ExtensionPlugIn.Controls
{
    /// <summary>
    /// Fixed-size dialog holding one label; its text and layout come from the form's resources.
    /// </summary>
    public class GUIThreadForm : System.Windows.Forms.Form
    {
		private System.Windows.Forms.Label label1;
    	private System.ComponentModel.IContainer components;
		
    	public GUIThreadForm()
        {
            InitializeComponent();
		}
		
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// components is null when the designer added no components that need disposing.
			if(disposing && components != null)
			{
				components.Dispose();
			}
			
			// Always runs, so the base form frees its window handle even when components is null.
			base.Dispose(disposing);
		}
		
		#region Windows Forms Designer generated code
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(GUIThreadForm));
			this.label1 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// label1
			// 
			resources.ApplyResources(this.label1, "label1");
			this.label1.Name = "label1";
			// 
			// GUIThreadForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "GUIThreadForm";
			this.ResumeLayout(false);
		}
		#endregion
	}
}
