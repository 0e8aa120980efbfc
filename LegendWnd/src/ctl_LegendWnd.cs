/*
 * WinForms user control that hosts a grid and a "Ruler disabled" label and hands both to a
 * CRulerGrid, which fills them from the chart assigned through Dispatch. It also implements
 * IFireEvent so the grid can raise three formatting events, letting the host replace the text for
 * each scale or curve value. Resizing stretches the grid over the control and places the label
 * just above the middle.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TrendViewer3.Net20;

using LANTAVIA.Libraries.TrendLib.MfcLib;


namespace LegendWnd
{
    public class ctl_LegendWnd : System.Windows.Forms.UserControl, IFireEvent
    {

        #region [ region: public delegate and event definition ]

        /// <summary>
        /// Handlers get the numeric value and the current text; changes to ValueText reach the
        /// caller through the ref parameter.
        /// </summary>
        public delegate void XScFormatTextHandler(short ScaleId, double Value, ref string ValueText);
        public delegate void YScFormatTextHandler(short ScaleId, double Value, ref string ValueText);
        public delegate void CurveFormatTextHandler(short CurveId, double Value, ref string ValueText);

        public event XScFormatTextHandler XScFormatText;
        public event YScFormatTextHandler YScFormatText;
        public event CurveFormatTextHandler CurveFormatText;

        #endregion


        #region [ region: private fields and constants ]

        private System.ComponentModel.IContainer components;
        private C1.Win.C1FlexGrid.Classic.C1FlexGridClassic c1FlexGridClassic1;
        private System.Windows.Forms.Label lbl_Ruler;
        private CLegendGrid m_pLegendGrid;



        #endregion




        #region [ region: construction and destruction ]

        public ctl_LegendWnd()
        {
            InitializeComponent();

            // Created after InitializeComponent so the grid and label already exist; this control
            // is handed over both as owner and as IFireEvent sink.
            m_pLegendGrid = new CRulerGrid(this, this, c1FlexGridClassic1, lbl_Ruler);


        }

        ~ctl_LegendWnd()
        {
            this.Resize -= new System.EventHandler(this.LegendWnd_Resize);
            this.Dispatch = null;
        }


        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // Setting Dispatch to null makes SetDispatch unsubscribe the chart handlers, whether
            // or not disposing is true.
            this.Resize -= new System.EventHandler(this.LegendWnd_Resize);
            this.Dispatch = null;

            base.Dispose(disposing);
        }

        #endregion


        #region [ region: Component Designer generated code ]

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.c1FlexGridClassic1 = new C1.Win.C1FlexGrid.Classic.C1FlexGridClassic();
            this.lbl_Ruler = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGridClassic1)).BeginInit();
            this.SuspendLayout();
            // 
            // c1FlexGridClassic1
            // 
            this.c1FlexGridClassic1.AllowBigSelection = false;
            this.c1FlexGridClassic1.AllowSelection = false;
            this.c1FlexGridClassic1.Cols = 5;
            this.c1FlexGridClassic1.ColumnInfo = "5,0,0,0,0,85,Columns:";
            this.c1FlexGridClassic1.FixedCols = 0;
            this.c1FlexGridClassic1.GridColorFixed = System.Drawing.SystemColors.ControlDark;
            this.c1FlexGridClassic1.Location = new System.Drawing.Point(12, 15);
            this.c1FlexGridClassic1.Name = "c1FlexGridClassic1";
            this.c1FlexGridClassic1.NodeClosedPicture = null;
            this.c1FlexGridClassic1.NodeOpenPicture = null;
            this.c1FlexGridClassic1.OutlineCol = -1;
            this.c1FlexGridClassic1.Rows = 3;
            this.c1FlexGridClassic1.ScrollBars = System.Windows.Forms.ScrollBars.None;
            this.c1FlexGridClassic1.Size = new System.Drawing.Size(217, 137);
            this.c1FlexGridClassic1.TabIndex = 0;
            this.c1FlexGridClassic1.TreeColor = System.Drawing.Color.DarkGray;
            // 
            // lbl_Ruler
            // 
            this.lbl_Ruler.AutoSize = true;
            this.lbl_Ruler.BackColor = System.Drawing.SystemColors.AppWorkspace;
            this.lbl_Ruler.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.lbl_Ruler.ForeColor = System.Drawing.SystemColors.ControlLight;
            this.lbl_Ruler.Location = new System.Drawing.Point(82, 155);
            this.lbl_Ruler.Name = "lbl_Ruler";
            this.lbl_Ruler.Size = new System.Drawing.Size(88, 13);
            this.lbl_Ruler.TabIndex = 1;
            this.lbl_Ruler.Text = "Ruler disabled";
            // 
            // ctl_LegendWnd
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.lbl_Ruler);
            this.Controls.Add(this.c1FlexGridClassic1);
            this.Name = "ctl_LegendWnd";
            this.Size = new System.Drawing.Size(244, 189);
            this.Resize += new System.EventHandler(this.LegendWnd_Resize);
            ((System.ComponentModel.ISupportInitialize)(this.c1FlexGridClassic1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion



        #region [ region: public properties ]

        public TrendViewer3.Net20.TrendViewer Dispatch
        {
            get
            {
                return null;
            }
            set
            {
                // Skips reassigning the same chart, which would subscribe its handlers a second
                // time.
                if (m_pLegendGrid.GetDispatch() == value) return;
                m_pLegendGrid.SetDispatch(value);
            }
        }
        #endregion


        #region [ region: private methods ]
        private void LegendWnd_Resize(object sender, System.EventArgs e)
        {
            this.c1FlexGridClassic1.Top = 0;
            this.c1FlexGridClassic1.Left = 0;
            // Example: a 244x189 control with an 88x13 label gives the grid a width of 240, and
            // the label Left 122-44=78 and Top 94-13-10=71.
            this.c1FlexGridClassic1.Width = this.Width - 4;
            this.c1FlexGridClassic1.Height = this.Height;
            this.lbl_Ruler.Left = (this.Width / 2) - (this.lbl_Ruler.Width / 2);
            this.lbl_Ruler.Top = (this.Height / 2) - this.lbl_Ruler.Height - 10;
        }
        #endregion



        #region [ region: IFireEvent interface implementation ]
        void IFireEvent.FireXScFormatText(short ScaleId, double Value, ref string ValueText)
        {
            // With no subscriber, ValueText keeps the text it came in with.
            if (XScFormatText != null)
            {
                XScFormatText(ScaleId, Value, ref ValueText);
            }
        }

        void IFireEvent.FireYScFormatText(short ScaleId, double Value, ref string ValueText)
        {
            if (YScFormatText != null)
            {
                YScFormatText(ScaleId, Value, ref ValueText);
            }
        }

        void IFireEvent.FireCurveFormatText(short CurveId, double Value, ref string ValueText)
        {
            if (CurveFormatText != null)
            {
                CurveFormatText(CurveId, Value, ref ValueText);
            }
        }
        #endregion
    }
}
