/*
 * Works out and caches the values a legend shows for a trend chart's ruler or crosshair position,
 * and turns them into text. A subclass attaches a chart through SetDispatch, which subscribes to
 * the chart's crosshair-moved, pre-draw and font-changed events. Each position handler first
 * resizes the value arrays with ValidateValueBuffer and picks an orientation. It then reads the
 * ruler or crosshair coordinates, fills the X, Y and state arrays through GetLegendValues, and
 * calls the abstract Update to redraw. Vertical mode reads one Y per enabled curve from its data,
 * with optional interpolation; horizontal and cross modes read one Y per visible scale straight
 * from the ruler or crosshair.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LANTAVIA.Libraries.Core.Generic;
using LANTAVIA.Libraries.TrendLib;
using LANTAVIA.Libraries.TrendLib.MfcLib;
using TrendViewer3.Net20;



namespace LegendWnd
{
    /// <summary>
    /// Subclasses supply the display side (Show, Hide, sizing, font, back colour and Update), which
    /// the event handlers call after the value arrays have been refreshed.
    /// </summary>
    abstract class CLegendBridge
    {

        #region [ region: protected fields and constants ]

        /// <summary>
        /// Sentinel stored in a value slot when no reading exists; FormatValue prints it as "-" for
        /// every scale type, including time scales.
        /// </summary>
        public const double DBL_MIN = -2.22507e+208;
        public const string DEMOTEXT = "Demo";
        public const int MINLICVERSION = 3;
        public const int MAXDEMOROWS = 1;

        
        //Variables
        protected int m_LicLevel;
        /// <summary>
        /// The chart this legend instance is attached to.
        /// </summary>
        protected TrendViewer3.Net20.TrendViewer m_pTrend;
        /// <summary>
        /// One-element scratch buffers passed to the chart data's GetXData and GetYData; they are
        /// created on first use and reused, so each read overwrites the previous value.
        /// </summary>
        private double[] m_pXBuffer;
        private double[] m_pYBuffer;
        private int[] m_pSBuffer;
        protected IFireEvent m_pFireEvent;


        protected bool m_IsMoving;
		protected System.Drawing.Point m_Pos;
		/// <summary>
		/// Set by the event handlers when both coordinates are negative, and in the pre-draw
		/// handler also when the ruler is hidden.
		/// </summary>
		protected bool m_bRulerOff;

		protected TrendViewer3.Net20.CTVRuler m_pRuler;
		protected TrendViewer3.Net20.CTVCrosshair m_pCrosshair;

		/// <summary>
		/// Holds an rlType code that selects which reading GetLegendValues performs; the crosshair
		/// handler forces rlCross, and the pre-draw handler copies the ruler's view type.
		/// </summary>
		protected int m_Orient;
		protected int m_OldOrient;

		protected int m_SplitRow;


		//store values
		protected double[] m_pXValues;
		/// <summary>
		/// Indexed by curve in vertical mode and by Y scale in horizontal and cross modes, which is
		/// why ValidateValueBuffer sizes them to the larger of the two counts.
		/// </summary>
		protected double[] m_pYValues;
		protected int[] m_pSValues;
		/// <summary>
		/// Current length of both the Y and state arrays, compared against the chart's counts to
		/// decide whether they must be reallocated.
		/// </summary>
		protected int m_YSValueCount; //number of values available


		//should the values be filterd by their ranges
		protected bool m_ShowInRange;
		//should the values be colored by their color
		protected bool m_ShowColor;
		//Text precision
		protected short m_yPrecision;
		protected short m_xPrecision;

		/// <summary>
		/// When true, GetYLegend returns the linear interpolation at the ruler position instead of
		/// the stored sample.
		/// </summary>
		private bool m_bIPolate;


		
		public enum licType : int
		{
			licNone = 0,
			licDemo = 1,
			licStandard = 2,
			licProfessional = 3
		}

		/// <summary>
		/// Orientation codes matched against m_Orient; the pre-draw handler casts the ruler's
		/// ViewType straight into this range.
		/// </summary>
		protected enum rlType : int
		{
			rlNoRuler = 0,
			rlVert = 1,
			rlHoriz = 2,
			rlCross = 3
        }

        #endregion

        //Constructor
        internal CLegendBridge(IFireEvent pFireEvent)
        {
            // Only the event sink is stored here; the scratch buffers start null and are allocated
            // the first time a curve is read.
            m_pFireEvent = pFireEvent;

            m_pXBuffer = null;
            m_pYBuffer = null;
            m_pSBuffer = null;
        }

        abstract public void Show();
        abstract public void Hide();
        abstract public bool SetWindowSize();
		
		abstract public void SetFont();
		abstract public void SetBackColor();

		abstract public void Update();

		// Buffers
		//PURPOSE: Allocates a new buffer for X values
		private void AllocXBuffer(int size)
		{
			m_pXBuffer = new double[size];
		}

		//PURPOSE: Allocates a new buffer for Y and S values
		private void AllocYSBuffer(int size)
		{
			m_pYBuffer = new double[size];
			m_pSBuffer = new int[size];
		}


        /// <summary>
        /// With range filtering on, a scale counts only if it is visible and its cached Y lies
        /// inclusively inside the range's actual min and max, e.g. 0..100 accepts 100 but not
        /// 100.5. Otherwise it must be visible and enabled, and the value is ignored. The Y array
        /// must hold at least scaleId+1 entries.
        /// </summary>
        protected bool YScaleIsValid(int scaleId)
        {
            TrendViewer3.Net20.CTVYScale pYScale = m_pTrend.GetYScale(scaleId);

            if (m_ShowInRange)
            {
                TrendViewer3.Net20.CTVRange pYRange = pYScale.Range;

                return (pYScale.Visible && (m_pYValues[scaleId] >= (double)pYRange.ActualMin && m_pYValues[scaleId] <= (double)pYRange.ActualMax));
            }
            else
            {
                return (pYScale.Visible && pYScale.Enabled);
            }
        }

        //function to calculate the Y value from a point posY
	    double CalcInterpolateYValue(int curveId, int pos)
        {

            TrendViewer3.Net20.CTVCurve pCurve = m_pTrend.GetCurve((short)curveId);
            TrendViewer3.Net20.CTVData pData = pCurve.Data;

            // Clamps to the last sample, so a ruler past the end interpolates between the final
            // two points; GetYLegend only calls with pos of at least 1, so pos-1 stays a valid
            // index.
            if (pos >= pData.GetXDataCount())
                pos = pData.GetXDataCount() - 1;

            if (m_pXBuffer == null)
                AllocXBuffer(1);

            if (m_pYBuffer == null)
                AllocYSBuffer(1);


            TrendViewer3.Net20.CTVXScale pXScale = pCurve.XScale;
            bool notused = false;
            // Ruler position in this curve's X scale units; it is the X at which the line through
            // the two neighbouring samples is evaluated.
            double scValue = m_pRuler.GetScValue(pXScale,ref notused,0);

            // Every read overwrites element 0 of the shared buffer, so each value is copied into a
            // local before the next read.
            pData.GetXData(pos-1, ref m_pXBuffer, 1, false);
		    double xValue1 = m_pXBuffer[0];
    
            pData.GetYData(pos-1, ref m_pYBuffer, ref m_pSBuffer, false, 1, false);
		    double yValue1 = m_pYBuffer[0];

            pData.GetXData(pos, ref m_pXBuffer, 1, false);
		    double xValue2 = m_pXBuffer[0];
    
            pData.GetYData(pos, ref m_pYBuffer, ref m_pSBuffer, false, 1, false);
		    double yValue2 = m_pYBuffer[0];


		    //handle 3d simple 
		    if (xValue1 == xValue2)
		    {
			    // Two samples at the same X give no slope, so the midpoint of their Y values is
			    // returned, e.g. Y 2 and 6 give 4.
			    if (yValue2 > yValue1)
				    return yValue2 - (yValue2 - yValue1) /2;
			    return yValue1 - (yValue1 - yValue2) /2;
		    }

		    // A flat segment returns its level directly.
		    if (yValue1 == yValue2)
			    return yValue1;


            // Worked example: samples (10,2) and (20,6) with the ruler at 15 give m = 0.4, xn = 2
            // - 4 = -2, and a result of 0.4*15 - 2 = 4.
            double m = (yValue2 - yValue1) /(xValue2 - xValue1);  //Slope
		    double xn = (yValue1) - m * xValue1;	   //Calculate offset

		    return (m * scValue) + xn;	 //interpolated value at draw position
	    }


		//PURPOSE: clear the buffers
		private void Clear()
		{
			// The next read allocates fresh one-element buffers.
			m_pXBuffer = null;
			m_pYBuffer = null;
			m_pSBuffer = null;
		}


        /// <summary>
        /// On a time scale, a real value is taken as an OLE Automation date and rendered by
        /// FormatTime. The sentinel becomes "-", and any other value gets six decimals in the
        /// current culture, e.g. 3.5 gives "3.500000".
        /// </summary>
        protected string FormatValue(int scaleType, double value)
        {
            string result;

            if (scaleType == (int)TrendViewer3.Net20.enumScaleTypes.stTime && value != DBL_MIN)
            {
                DateTime xDate = DateTime.FromOADate(value);
                xDate.ToLocalTime();
                value = xDate.ToOADate();
                result = FormatTime(value);
            }
            else
            {
                if (value == DBL_MIN)
                {
                    result = "-";
                }
                else
                {
                    result = string.Format("{0:0.000000}", value);
                }
            }

            return result;
        }

        /// <summary>
        /// Virtual so subclasses can change how time values read; the base uses DateTime's default
        /// string for the current culture.
        /// </summary>
        protected virtual string FormatTime(double value)
        {
            DateTime xDate = new DateTime();

            xDate = DateTime.FromOADate(value);

            return xDate.ToString();
            
        }
        
		/// <summary>
		/// The scale's type decides between time and numeric text for the X value cached under that
		/// scale id.
		/// </summary>
		protected string FormatXScValue(int scaleId)
		{			
			TrendViewer3.Net20.CTVXScale pXScale = m_pTrend.GetXScale((short)scaleId);
            return FormatValue((int)pXScale.Type, m_pXValues[scaleId]);
        }

		protected string FormatYScValue(int scaleId)
		{
			TrendViewer3.Net20.CTVYScale pYScale = m_pTrend.GetYScale((short)scaleId);
            return FormatValue((int)pYScale.Type, m_pYValues[scaleId]);
		}

		/// <summary>
		/// The curve's own Y scale chooses the format, while the value comes from the curve-indexed
		/// slot filled in vertical mode.
		/// </summary>
		protected string FormatCurveValue(int curveId)
		{
            TrendViewer3.Net20.CTVCurve pCurve = m_pTrend.GetCurve((short)curveId);

            TrendViewer3.Net20.CTVYScale pYScale = pCurve.YScale;
            return FormatValue((int)pYScale.Type, m_pYValues[curveId]);
		}

		protected string FormatStateValue(int curveId)
		{
			return m_pSValues[curveId].ToString();
		}

		protected TrendViewer3.Net20.TrendViewer GetDispatch()
		{
			return m_pTrend;
		}
        // set the reference to the object
        protected void SetDispatch(TrendViewer3.Net20.TrendViewer newValue)
        {
            // A non-null chart caches its licence level and ruler and subscribes the three
            // handlers; null unsubscribes them from the current chart and clears the reference.
            if (newValue != null)
            {
                m_pTrend = newValue;
                m_LicLevel = m_pTrend.LicLevel;
                m_pRuler = m_pTrend.Ruler;

                m_pTrend.CrosshairPosChanged += new TrendViewer3.Net20.TrendViewer.CrosshairPosChangedHandler (m_pTrend_CrosshairPosChanged);
                m_pTrend.PreDrawCurves += new TrendViewer3.Net20.TrendViewer.PreDrawCurvesHandler(m_pTrend_PreDrawCurves);
                m_pTrend.FontChanged += new EventHandler(m_pTrend_FontChanged);
            }
            else
            {
                if (m_pTrend != null)
                {
                    // A new delegate instance still removes the earlier subscription, because
                    // delegates compare equal by target and method.
                    m_pTrend.CrosshairPosChanged -= new TrendViewer3.Net20.TrendViewer.CrosshairPosChangedHandler(m_pTrend_CrosshairPosChanged);
                    m_pTrend.PreDrawCurves -= new TrendViewer3.Net20.TrendViewer.PreDrawCurvesHandler(m_pTrend_PreDrawCurves);                    
                    m_pTrend.FontChanged -= new EventHandler(m_pTrend_FontChanged);
                    m_pTrend = null;
                }
            }

        }

		protected void GetYLegend(int curveId, int x, int y, double xValue, ref double yValue, ref int yState)
		{
			yValue = 0;
			yState = 0;

			TrendViewer3.Net20.CTVCurve pCurve = m_pTrend.GetCurve((short)curveId);
			TrendViewer3.Net20.CTVData pData = pCurve.Data;

			// An index below 1 leaves value and state at 0, since interpolation needs a preceding
			// sample.
			int pos = pData.FindFirstXValue(xValue,-1);

			if (pos >= 1)
			{
				if (m_pXBuffer == null)
					AllocXBuffer(1);

				if (m_pYBuffer == null)
					AllocYSBuffer(1);


				//interpolate the Y value
				double intercept = CalcInterpolateYValue(curveId, pos);
				
				//check it it is a binary curve and recalc value if neccessary
				if ((int)pCurve.TypeTrendCurve == 4)
				{
					CVariantValueHisterese histerese = new CBinaryHisterese();
					CVariantValue<double> input = new CVariantValue<double>(intercept);
					CVariantValue<double> output = histerese.Histerese(input);

					output.GetConvertValue(ref intercept);
				}


				pData.GetXData(pos-1, ref m_pXBuffer, 1, false);

				pData.GetXData(pos, ref m_pXBuffer, 1, false);


				// Reads the stored sample and its state at pos; the state always comes from here,
				// even when interpolation replaces the value.
				pData.GetYData(pos, ref m_pYBuffer, ref m_pSBuffer, true, 1, false);
				yValue = m_pYBuffer[0];
				yState = m_pSBuffer[0];

				//GETVALUE can return double.min
				if (yState < -1)
					yState = -1;

				if (m_bIPolate)
					yValue = intercept;
			}
		}



		/// <summary>
		/// Cross mode also goes to GetHorizValues, which then reads from the crosshair. rlNoRuler
		/// or any unknown code returns false and leaves the arrays untouched.
		/// </summary>
		protected bool GetLegendValues(int x, int y)
		{
			int orient = m_Orient;

			if(orient == (int)rlType.rlVert)
				return GetVertValues(x,y);
			else
				if(orient == (int)rlType.rlHoriz)
				return GetHorizValues(x,y);
			else
				if(orient == (int)rlType.rlCross)
				return GetHorizValues(x,y);
	
			return false;
		}
		
		protected bool GetVertValues(int x, int y)
		{
			// array of the x values / actually 2 x values
			double[] realXValues = new double[2];

			// Only X scales 0 and 1 are read; a hidden or disabled one keeps 0 in realXValues, so
			// curves on it are looked up at X 0.
			for(int i=0; i<=1; i++)
			{
				TrendViewer3.Net20.CTVXScale pXScale = m_pTrend.GetXScale(i);
				
				if(pXScale.Visible && pXScale.Enabled)
				{
					bool notset = false;
					realXValues[i] = m_pRuler.GetScValue(pXScale,ref notset,0);
					SetLegXValue ( i, realXValues[i]);
				}
			}

			int j;
			// read all Curves from model, read the Yvalue interpolated for curve and put into model
			for(j=0; j < m_pTrend.Curves; j++)
			{
				TrendViewer3.Net20.CTVCurve pCurve = m_pTrend.GetCurve((short)j);

				if (pCurve.Enabled)
				{
                    // variables for the trendlegend 
                    double yValue = 0;
					int state = 0;
					
					TrendViewer3.Net20.CTVXScale pXScale = pCurve.XScale;

					// The curve's X scale index selects its ruler value and must be 0 or 1, the
					// only entries in realXValues.
					short scaleId = pXScale.Index;

					GetYLegend(j, x, y, realXValues[scaleId], ref yValue, ref state);

					SetLegYValue( j, yValue);
					SetLegSValue( j,  state);

				}
			}

			return true;

		}

		
		protected bool GetHorizValues(int x, int y)
		{
			//Get YValues from control and store them in class
			double yValue = 0;
			double[] realXValues;
			int i;

			// x values are read for 2 scales in manual ruler mode
			if(m_Orient == (int)rlType.rlCross && m_pCrosshair != null)
			{
				realXValues = new double[2];

				for (i=0; i <= 1; i++)
				{
					TrendViewer3.Net20.CTVXScale pXScale = m_pTrend.GetXScale(i);
					if (pXScale.Visible && pXScale.Enabled)
					{
						bool notset = false;
						realXValues[i] = m_pCrosshair.GetScValue(pXScale,ref notset);
						SetLegXValue(i, realXValues[i]);
					}
				}
			}

			int yScCount = m_pTrend.YScales;
			bool notset2 = false;

			for(i=0; i < yScCount; i++)
			{
				TrendViewer3.Net20.CTVYScale pYScale = m_pTrend.GetYScale(i);

				if (pYScale.Visible && pYScale.Enabled)
				{
					if (m_Orient == (int)rlType.rlCross && m_pCrosshair != null)
						yValue = m_pCrosshair.GetScValue(pYScale,ref notset2);
					else
						yValue = m_pRuler.GetScValue(pYScale,ref notset2,0);

					// A false flag after the call stores the sentinel, which FormatValue later
					// shows as "-".
					if (notset2 == false)
						yValue = DBL_MIN;

					SetLegYValue(i, yValue);
				}
			}

			return true;
        }

        protected int GetLicVersion()
        {
            return m_LicLevel;
        }


        // validation
        protected bool ValidateValueBuffer()
        {
                if (m_pTrend == null) return false;
                // The Y and state arrays must fit both curve and scale indexing, e.g. 5 curves and
                // 3 scales give 5. On a change, the first min(old, new) entries are copied and the
                // rest start at 0. Returns false only when no chart is attached.
                int count = Math.Max(m_pTrend.Curves, m_pTrend.YScales);

                if (count != m_YSValueCount)
                {
                    double[] newValues = new double[count];
                    int[] newSValues = new int[count];

                    for (int i = 0, da = Math.Min(count, m_YSValueCount);i<da;i++)
                    {
                        newValues[i] = m_pYValues[i];
                        newSValues[i] = m_pSValues[i];
                    }

                    if (m_pYValues != null)
                        m_pYValues = null;

                    if (m_pSValues != null)
                        m_pSValues = null;

                    m_pYValues = newValues;

                    m_pSValues = newSValues;

                    m_YSValueCount = count;
                }

                return true;

        }
        /// <summary>
        /// Reads the chart's level live, unlike GetLicVersion, which returns the value cached in
        /// SetDispatch.
        /// </summary>
        protected int GetLicLevel()
        {

            return m_pTrend.LicLevel;
        }

        #region [ region: public method CTVLegendControl_ ]
        public void OnlyShowInValidRange(bool bEnable)
		{
			m_ShowInRange = bEnable;
		}

		public void ShowColor(bool showColor)
		{
			m_ShowColor = showColor;
		}

		public void SetOrient(int orient)
		{
            m_Orient = orient;
        }

		/// <summary>
		/// No bounds check here; an id past the array length throws IndexOutOfRangeException, and
		/// the same holds for the other setters and getters.
		/// </summary>
		public void SetLegXValue(int id, double value)
		{
			m_pXValues[id] = value;
		}

		public void SetLegYValue(int id, double value)
		{
			m_pYValues[id] = value;
		}
		
		public void SetLegSValue(int id, int value)
		{
			m_pSValues[id] = value;
		}

		public void SetXPrecision(short xPrecision)
		{
			m_xPrecision = xPrecision;
		}

		public void SetYPrecision(short yPrecision)
		{
			m_yPrecision = yPrecision;
        }
        #endregion


        #region [ region: public method CTVLegendControl_ ]
        public double GetLegXValue(int id)
		{
			return m_pXValues[id];
		}

		public double GetLegYValue(int id)
		{
			return m_pYValues[id];
		}

		public double GetLegSValue(int id)
		{
			// The int state widens to double on return.
			return m_pSValues[id];
		}

		public bool GetInterpolate()
		{
			return m_bIPolate;
		}

		public void SetInterpolate(bool value)
		{
			m_bIPolate = value;
        }
        #endregion


        public virtual void Detach()
        {

        }


        #region [ region: private and protected class specific event handlers ]
        private void m_pTrend_FontChanged(object sender, System.EventArgs e)
        {
            this.SetFont();
        }


        private void m_pTrend_CrosshairPosChanged(object pCrosshair)
        {
            // Returns early until SetDispatch has cached a ruler and a chart.
            if (m_pRuler == null || m_pTrend == null)
            {
                return;
            }

            // Resizes before any write, because curves or scales may have been added since the
            // last event.
            this.ValidateValueBuffer();

            m_Orient = (int)rlType.rlCross;
            // Storing the sender here is what lets GetHorizValues read X and Y from this
            // crosshair.
            m_pCrosshair = (TrendViewer3.Net20.CTVCrosshair)pCrosshair;

            int x = 0;
            int y = 0;

            m_pCrosshair.GetPosition(ref x, ref y);

            m_bRulerOff = (x < 0 && y < 0);

            this.GetLegendValues(x, y);

            this.Update();
        }

        private void m_pTrend_PreDrawCurves(CTrendGraphics trendDC, int left, int top, int width, int height)
        {
            if (m_pRuler == null || m_pTrend == null)
            {
                return;
            }

            ValidateValueBuffer();

            // The orientation is copied before the crosshair check, so it is updated even when the
            // handler stops there.
            m_Orient = (int)m_pRuler.ViewType;

            TrendViewer3.Net20.CTVCrosshair pCrosshair = m_pTrend.Crosshair;

            // disable update in LegendWnd if crosshair is in "Graph" moe
            // it updates Legend only when it i sin "Ruler" mode
            if (pCrosshair != null && pCrosshair.Enabled && pCrosshair.Visible) return;


            int x = 0;
            int y = 0;

            m_pRuler.GetPosition(ref x, ref y);

            // Unlike the crosshair path, a hidden ruler also counts as off.
            m_bRulerOff = (x < 0 && y < 0) || (!m_pRuler.Visible);

            this.GetLegendValues(x, y);

            this.Update();
        }
        #endregion
	}
}
