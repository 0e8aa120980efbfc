/*
 * Shows a parameter group's menu number and name as one label that fills the control, in colors
 * the caller passes in. The label is created by InitializeComponent before the constructor sets
 * its text and colors, and its tooltip is attached only when Init runs.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DRASATOR.BusinessModel.ViewModels;
using Ixmetia.DTMKit.Engine;

namespace DRASATOR.GUILib.ListControl
{
    [DesignerCategory("Code")]
    public class GroupHeaderControl : NodeControl
    {
        readonly ParameterListViewModel mParameterListViewModel;

        private IContainer components;
        private Label HeaderText;
        
        public GroupHeaderControl(ParameterListViewModel parameterListViewModel, IKernel kernel,
            Color backColor, Color foreColor)
            :base(parameterListViewModel, kernel)
        {
            this.InitializeComponent();

            mParameterListViewModel = parameterListViewModel;

            // Null parts concatenate as empty strings, so a null menu number with the name "Setup"
            // gives " Setup".
            HeaderText.Text = parameterListViewModel.MenuNumber + " " + parameterListViewModel.Name;

            HeaderText.BackColor = backColor;
            HeaderText.ForeColor = foreColor;
        }

        public override void Init()
        {
            Tooltip.SetToolTip(this.HeaderText, mParameterListViewModel.TooltipInfo);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.HeaderText = new Label();
            this.SuspendLayout();
            // 
            // HeaderText
            // 
            this.HeaderText.Dock = DockStyle.Fill;
            this.HeaderText.Location = new Point(0, 0);
            this.HeaderText.Name = "HeaderText";
            this.HeaderText.Size = new Size(240, 19);
            this.HeaderText.TabIndex = 0;
            this.HeaderText.Text = "Header Text";
            // 
            // GroupHeaderControl
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.Controls.Add(this.HeaderText);
            this.Name = "GroupHeaderControl";
            this.Size = new Size(240, 19);
            this.ResumeLayout(false);
        }
    }
}
