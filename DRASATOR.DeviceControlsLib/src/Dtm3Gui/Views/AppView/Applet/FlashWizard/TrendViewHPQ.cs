/*
 * Builds a pump characteristic trend view with three curves, using device parameters addressed by
 * string keys. The constructor reads nine parameter values as a shared X series. It then reads
 * seven head values and seven motor-power values as Y series, plotted against X entries 1 through
 * 7. Each series is wrapped in a Curve with its own index, colour and Y-scale range, and the
 * curves are collected in a list. That list is assigned to CurveList, and DrawCurves is called
 * once after all three curves are in place. The GenerateParameterList overloads turn a fixed
 * number of keys into an ArrayList of parameter objects for the base class readers.
 */
using System;
using System.Collections;
using System.Drawing;
using Ixmetia.DTMKit;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.DeviceTypes;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet.FlashWizard
{
    /// <summary>
    /// Summary description for HP(Q)
    /// </summary>
    public class TrendViewHPQ : TrendViewControl
    {
        #region Fields

        /// <summary>
        /// Designer container, created in InitializeComponent and released in Dispose.
        /// </summary>
        private System.ComponentModel.IContainer components;

        #endregion

        #region Constructors

        public TrendViewHPQ(ParameterDataSet ds, DTMBObase bo, DeviceContainer associatedDeviceContainer) 
            : base(ds, bo, associatedDeviceContainer)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

            // Holds the curves in order, so their Index values 0 to 2 match their positions in
            // this list.
            ArrayList curveList = new ArrayList();
            Curve aCurve;
            double[] pXValues = new double[9];
            // Stays all zeros for the first curve, because only the X series of that curve comes
            // from the device.
            double[] pYValues = new double[9];
            String[] pYNames = new string[9];

            // Pump Characteristic
            ArrayList aList = GenerateParameterList(
                "3-12-3-5",         //0
                "3-12-3-7",         //1
                "3-12-3-8",         //2
                "3-12-3-9",         //3
                "3-12-3-10",        //4
                "3-12-3-11",        //5
                "3-12-3-12",        //6
                "3-12-3-13",        //7
                "3-12-3-6"          //8
                ); 

            // Nine values in key order; these are the X positions that the head and power curves
            // reuse.
            pXValues = GetParameterValue(aList, true);
            pYNames = GetParameterName(aList);

            //Always the X values are the same
            aCurve = new Curve(aList, pXValues, pYValues, pYNames);
            // The first curve carries only the X positions, so its Y scale is hidden, fixed at 100
            // and cannot be moved up or down.
            aCurve.YScaleVisible = false;
            aCurve.Index = 0;
            aCurve.YScaleMaxRange = 100;
            aCurve.MovementUpDown = false;
            curveList.Add(aCurve);

            //Head
            aList = GenerateParameterList(
                "3-12-3-21",        //0
                "3-12-3-22",        //1
                "3-12-3-23",        //2
                "3-12-3-24",        //3
                "3-12-3-25",        //4
                "3-12-3-26",        //5
                "3-12-3-27"         //6
                ); 

            //Y axis
            pYValues = GetParameterValue(aList, true);

            // Sized to the seven head values and filled from X entries 1 to 7, skipping entry 0
            // (key 3-12-3-5). For example, q[0] = pXValues[1] from 3-12-3-7 and q[6] = pXValues[7]
            // from 3-12-3-13. pXValues must hold at least pYValues.Length + 1 entries, or the loop
            // throws IndexOutOfRangeException.
            double[] q = new double[pYValues.Length];
            for (int i = 0; i < q.Length; i ++)
            {
                q[i] = pXValues[i+1];    
            }

            pYNames = GetParameterName(aList);

            //Always the Y values are the same
            aCurve = new Curve(aList, q, pYValues, pYNames);
            aCurve.Color = Color.DarkGreen;
            aCurve.Index = 1;
            // The top of the scale is one above the maximum of the first head parameter, so a
            // maximum of 50 gives a range of 51.
            aCurve.YScaleMaxRange = GetParameterMaxValue("3-12-3-21") + 1;
            aCurve.Text = "H(m)";
            curveList.Add(aCurve);

            //Motor Power
            aList = GenerateParameterList(
                "3-12-3-14",        //0
                "3-12-3-15",        //1
                "3-12-3-16",        //2
                "3-12-3-17",        //3
                "3-12-3-18",        //4
                "3-12-3-19",        //5
                "3-12-3-20"         //6
                ); 

            //Y axis
            pYValues = GetParameterValue(aList, true);

            pYNames = GetParameterName(aList);

            //Always the X values are the same
            aCurve = new Curve(aList, q, pYValues, pYNames);
            // Motor power shares q with the head curve, so both are plotted at the same seven X
            // positions.
            aCurve.Color = Color.Blue;
            aCurve.Index = 2;
            aCurve.YScaleMaxRange = GetParameterMaxValue("3-12-3-14") + 1;
            aCurve.Text = "P mot(kW)";
            curveList.Add(aCurve);

            // Assigned once with all three curves, which are then drawn in a single DrawCurves
            // call.
            CurveList = curveList;
            DrawCurves();
            
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Resolves nine keys through GetParameterObject into an ArrayList in argument order, so
        /// entry n matches the //n marker at the call site.
        /// </summary>
        private ArrayList GenerateParameterList(
            string s0,
            string s1,
            string s2,
            string s3,
            string s4,
            string s5,
            string s6,
			string s7,
			string s8)
        {
            return new ArrayList()
                {
                    GetParameterObject(s0),
                    GetParameterObject(s1),
                    GetParameterObject(s2),
                    GetParameterObject(s3),
                    GetParameterObject(s4),
                    GetParameterObject(s5),
                    GetParameterObject(s6),
					GetParameterObject(s7),
					GetParameterObject(s8)

                };
        }

        /// <summary>
        /// Seven-key overload used for the head and motor-power series, keeping the order given.
        /// </summary>
        private ArrayList GenerateParameterList(
            string s0,
            string s1,
            string s2,
            string s3,
            string s4,
            string s5,
            string s6)
        {
            return new ArrayList()
                {
                    GetParameterObject(s0),
                    GetParameterObject(s1),
                    GetParameterObject(s2),
                    GetParameterObject(s3),
                    GetParameterObject(s4),
                    GetParameterObject(s5),
                    GetParameterObject(s6)
                };
        }
        
        /// <summary>
        /// Releases the designer container only when disposing is true, then always calls the base
        /// Dispose.
        /// </summary>
        protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion
		#endregion

        #region Public Methods
        #endregion
    }
}
