/*
 * Builds a low-flow limit trend view with a motor-power curve and two limit lines, all placed as
 * percentages of the base class's mXScaleMax. The constructor derives eight X positions from
 * mXScaleMax and reads eight power values as their Y values. It then reads one parameter for each
 * of two limit lines drawn between 9% and 80% of the scale. The three curves go into CurveList
 * before DrawCurves, and the eight percentage labels are set on XAxisScaleText afterwards. The
 * two-key GenerateParameterList overload accepts an empty first key and stores a null entry for
 * it.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Ixmetia.DTMKit.Localisation;
using Ixmetia.DTMKit.DeviceDescription;
using DRASATOR.DTMLib;
using DRASATOR.DTMLib.DeviceTypes;
using String = System.String;
using Manager = Ixmetia.DTMKit.Localisation.Manager;

namespace DRASATOR.DeviceControlsLib.Dtm3Gui.Views.AppView.Applet.FlashWizard
{
	/// <summary>
	/// Summary description for TrendViewLowQLimit.
	/// </summary>
	public class TrendViewLowQLimit : TrendViewControl
	{
		#region Fields

		/// <summary>
		/// Designer container, created in InitializeComponent and released in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;

		#endregion

		#region Constructors

		public TrendViewLowQLimit(ParameterDataSet ds, Ixmetia.DTMKit.DTMBObase bo, DeviceContainer associatedDeviceContainer) 
			: base(ds, bo, associatedDeviceContainer)
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			ArrayList curveList = new ArrayList();
			String pName = "";

			//80% of Affi Q0 value
			double Q80 = (mXScaleMax * 80) / 100;

			//10%
			double Q10 = (mXScaleMax * 10) / 100;
			// Each step is a fixed percentage of mXScaleMax, so mXScaleMax 50 gives Q10 = 5, Q20 =
			// 10 and so on up to Q70 = 35.
			double Q20 = (mXScaleMax * 20) / 100;
			double Q30 = (mXScaleMax * 30) / 100;
			double Q40 = (mXScaleMax * 40) / 100;
			double Q50 = (mXScaleMax * 50) / 100;
			double Q60 = (mXScaleMax * 60) / 100;
			double Q70 = (mXScaleMax * 70) / 100;
			// The last point reuses the 80% value, so with mXScaleMax 50 both Q100 and Q80 are 40,
			// and the curve ends at 80% of the scale.
			double Q100 = Q80;

			// DEBIT QAFFI% - P abs (m) TRACE
			double[] pXValues = new double[] {Q10, Q20, Q30, Q40, Q50, Q60, Q70, Q100};
			double[] pYValues;
			String[] pYNames;

			// calcul P mot
			ArrayList aList = GenerateParameterList("3-12-2-2", /*kW*/
				"3-12-2-3",	/*30%*/ 
				"3-12-2-4", /*40%*/ 
				"3-12-2-5", /*50%*/ 
				"3-12-2-6", /*60%*/ 
				"3-12-2-7", /*70%*/ 
				"3-12-2-8", /*80%*/ 
				"3-12-2-9" /*90%*/ ); 

			// Eight values in key order, one for each X position: 3-12-2-2 pairs with Q10 and
			// 3-12-2-9 pairs with Q100.
			pYValues = GetParameterValue(aList, true);
			pYNames = GetParameterName(aList);

			Curve aCurve = new Curve(aList, pXValues, pYValues, pYNames);
			aCurve.Index = 0;
			aCurve.Color = Color.Blue;
			aCurve.YScaleMaxRange = GetParameterMaxValue("3-12-2-2");
			aCurve.Text = "P mot (kW)";
			// This constructor sets this flag on this curve alone.
			aCurve.DrawXAxisLabels = true;
			curveList.Add(aCurve);
			
			//BLOCAGE1 LIMIT - P abs (m) TRACE
			pXValues = new double[] {(mXScaleMax * 9) / 100, Q80};

			//calcul slope and parameter generation
			aList = GenerateParameterList("", "3-12-4-7" /*m*/);
			// Read from a two-entry list whose first entry is null, matching the two X points at
			// 9% and 80% of mXScaleMax.
			pYValues = GetParameterValue(aList, true);
			pYNames = GetParameterName(aList);

			aCurve = new Curve(aList, pXValues, pYValues, pYNames);
			aCurve.Index = 1;
			aCurve.Color = Color.Orange;
			aCurve.YScaleMaxRange = GetParameterMaxValue("3-12-4-7");
			aCurve.Text = Manager.GetResString(Config.DefaultResource + "LBL_CURVE_BLOCAGELIMIT");
			curveList.Add(aCurve);

			//BLOCAGE2 LIMIT - P abs (m) TRACE

			//calcul slope and parameter generation
			aList = GenerateParameterList("", "3-12-4-9" /*m*/);
			pYValues = GetParameterValue(aList, true);
			pYNames = GetParameterName(aList);

			// Reuses the 9% and 80% X points of the first limit line, so both limit lines span the
			// same X range.
			aCurve = new Curve(aList, pXValues, pYValues, pYNames);
			aCurve.Index = 2;
			aCurve.Color = Color.Red;
			aCurve.YScaleMaxRange = GetParameterMaxValue("3-12-4-9");
			aCurve.Text = Manager.GetResString(Config.DefaultResource + "LBL_CURVE_DRYRUNLIMIT");	
			curveList.Add(aCurve);

			CurveList = curveList;
			DrawCurves();

			// Set after DrawCurves; the eight labels from 30% to 100% match the eight X points of
			// the power curve in count.
			ArrayList leArrayList = InitXAxisLabels();
			this.XAxisScaleText = leArrayList;
		}

		#endregion

		#region Private Methods

		private ArrayList InitXAxisLabels()
		{
			// The initial capacity of 8 equals the number of labels.
			return new ArrayList(8) { "30%",  "40%",  "50%",  "60%",  "70%",  "80%",  "90%",  "100%"};			
		}

		private ArrayList GenerateParameterList(
			string s0,
			string s1,
			string s2,
			string s3,
			string s4,
			string s5,
			string s6,
			string s7)
		{
			// Resolves eight keys into parameter objects, keeping argument order.
			return new ArrayList()
				{
					GetParameterObject(s0),
					GetParameterObject(s1),
					GetParameterObject(s2),
					GetParameterObject(s3),
					GetParameterObject(s4),
					GetParameterObject(s5),
					GetParameterObject(s6),
					GetParameterObject(s7)
				};
		}

		private ArrayList GenerateParameterList(
			string s0,
			string s1)
		{
			// An empty first key stores null instead of calling GetParameterObject, which keeps
			// the real parameter at index 1; any other s0 is resolved normally.
			Parameter p0 = null;
			ArrayList a = new ArrayList();
			if (s0 == "")
				a.Add(p0);
			else
				a.Add(GetParameterObject(s0));
			a.Add(GetParameterObject(s1));
			return a;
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

		#region Public Methode

		#endregion
	}
}
