/*
 * Wraps a 3D chart so callers can set axis titles, fill its grid from a table, print it and save
 * it as an image. The constructor builds the chart, which takes its stored settings from a
 * resource property bag. CreateChart3DLayoutWithData then sizes the grid and axes, copies the
 * table cell by cell and redraws. Print and SaveImage pass straight through to the chart.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using C1.Win.C1Chart3D;
using Ixmetia.Common.Localization;

namespace DRASATOR.LevelControlLib.OCX.Histogram
{
    /// <summary>
    /// Histogram chart.
    /// </summary>
    public class Histogram3DControl : UserControl
    {
        private ResourceManagerSetter resourceManagerSetter1;
        private C1Chart3D c1Chart3D1;

        /// <summary>Sets value for the titel of the X-Axis</summary>
        public string SetXAxisTitle
        {
            set
            {
                c1Chart3D1.ChartArea.AxisX.Title = value;
            }
        }

        /// <summary>Sets value for the titel of the Y-Axis</summary>
        public string SetYAxisTitle
        {
            set
            {
                c1Chart3D1.ChartArea.AxisY.Title = value;
            }
        }

        /// <summary>Sets value for the titel of the Z-Axis</summary>
        public string SetZAxisTitle
        {
            set
            {
                c1Chart3D1.ChartArea.AxisZ.Title = value;
            }
        }

        public Histogram3DControl()
        {
            //
            // Crucial to get windows forms designer to support this control
            //
            InitializeComponent();
        }

        #region Implementation IDisposable

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

		
        /// <summary>
        /// The first resource manager is replaced by the provider's before PropBag is read, so the
        /// chart settings come from the provider's resources.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Histogram3DControl));
            this.c1Chart3D1 = new C1.Win.C1Chart3D.C1Chart3D();
            this.resourceManagerSetter1 = new Ixmetia.Common.Localization.ResourceManagerSetter();
            resources = ResourceManagerProvider.GetResourceManager(typeof (Histogram3DControl));
            ((System.ComponentModel.ISupportInitialize)(this.c1Chart3D1)).BeginInit();
            this.SuspendLayout();
            // 
            // c1Chart3D1
            // 
            this.c1Chart3D1.BackColor = System.Drawing.SystemColors.Control;
            this.c1Chart3D1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.c1Chart3D1.Location = new System.Drawing.Point(0, 0);
            this.c1Chart3D1.Name = "c1Chart3D1";
            this.c1Chart3D1.PropBag = resources.GetString("c1Chart3D1.PropBag");
            this.c1Chart3D1.Size = new System.Drawing.Size(149, 155);
            this.c1Chart3D1.TabIndex = 0;
            // 
            // Histogram3DControl
            // 
            this.Controls.Add(this.c1Chart3D1);
            this.Name = "Histogram3DControl";
            this.Size = new System.Drawing.Size(149, 155);
            ((System.ComponentModel.ISupportInitialize)(this.c1Chart3D1)).EndInit();
            this.ResumeLayout(false);

        }


        #region Methods

        public bool CreateChart3DLayoutWithData(int xAxisMax, int yAxisMax, long[,] dataTable)
        {
            // The grid size is set before filling; dataTable must be at least xAxisMax by
            // yAxisMax.
            c1Chart3D1.ChartGroups.Group0.ChartData.SetGrid.ColumnCount = xAxisMax;
            c1Chart3D1.ChartGroups.Group0.ChartData.SetGrid.RowCount = yAxisMax;
            // Axis maxima equal the counts: with xAxisMax 10, grid indexes run 0 to 9 while the X
            // axis ends at 10.
            c1Chart3D1.ChartArea.AxisX.Max = xAxisMax;
            c1Chart3D1.ChartArea.AxisY.Max = yAxisMax;

            try
            {
                // The first index of dataTable follows the X loop and the second the Y loop.
                for (int x = 0; x < xAxisMax; x++)
                {
                    for (int y = 0; y < yAxisMax; y++)
                    {
                        // Any index or conversion failure is swallowed and reported only as false.
                        c1Chart3D1.ChartGroups.Group0.ChartData.SetGrid[x, y] = dataTable[x, y];
                    }
                }

                // Reached only when every cell was copied; after an exception, cells copied so far
                // stay in the grid and no refresh happens.
                c1Chart3D1.Refresh();

                return true;
            }
            catch
            {
                return false;
            }
        }

        #endregion

        #region Methods IC1PrintObject

        public void Print()
        {
            c1Chart3D1.PrintChart();
        }

        #endregion

        #region Methods IC1SaveObject

        public void SaveImage(string fileName, ImageFormat fm, Size sz)
        {
            c1Chart3D1.SaveImage(fileName, fm, sz);
        }

        #endregion
    }
}
