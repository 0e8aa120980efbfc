using System;
using System.ComponentModel;
using System.Drawing;

using Ixmetia.DTMKit;
using Ixmetia.GUILib;

using DRASATOR.DTMLib.OCX.TrendViewer;
using Ixmetia.Common.Localization;
using Ixmetia.DTMKit.Trace;
using DRASATOR.DTMLib.Communication.CyclicUpdateManager;

namespace DRASATOR.DTMLib.OCX
{

    /// <summary>
    /// Thin view that hands every lifecycle call to an inner ParameterUITrend.
    /// </summary>
    public class TrendControl : DTMPO, IGUIView
    {
    	private ParameterUITrend DTMUI;

        /// <summary>
        /// Errors here are only logged. DTMUI can then stay null, and every later call that uses it
        /// throws a NullReferenceException.
        /// </summary>
        public TrendControl(ILocalizationManager localization, ICyclicUpdater cyclicUpdater)
        {
			try
			{
			    // Set first so it is in place before any child control is created.
			    Localization = localization;
                
                InitializeComponent();

				DTMUI = new ParameterUITrend(this);
				DTMUI.Dock = System.Windows.Forms.DockStyle.Fill;
				// The trend view reads through the updater passed in here rather than creating its
				// own.
				DTMUI.CyclicUpdater = cyclicUpdater;

				Controls.Add(DTMUI);
			}
			catch (Exception ex)
			{
				KitLogger.GetErrorLogger().Error(ex.ToString());
			}
		}

		/// <summary>For the classic main GUI: the trend without a cyclic updater (it shows what arrives in the data set).</summary>
		public TrendControl() : this(null, null)
		{
		}

		public override void InitDtm2(Ixmetia.DTMKit.DeviceDescription.IParameterDataSetBase dataSet, DTMBObase bo)
		{
			DTMUI.InitDtm2(dataSet, bo);
		}
      
		protected override void OnInit(int functionId)
		{
			DTMUI.Init(DTM, functionId);
		}

		protected override void OnPrepareToRelease()
		{
			DTMUI.PrepareToRelease();
		}
      
		public override void PrepareToReleaseDTM2()
		{
			DTMUI.PrepareToReleaseDTM2();
		}

		public override void OnlineStateChanged(bool isOnline)
		{
			DTMUI.OnlineStateChanged(isOnline);
		}
      
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TrendControl
			// 
			this.Name = "TrendControl";
			this.Size = new System.Drawing.Size(711, 480);
			this.ResumeLayout(false);

		}
		#endregion

		#region IGUIView Members

		public void Init(IGUI iGui)
		{
			// Forwarded only if the inner view implements IGUIView; otherwise the call does
			// nothing.
			IGUIView iItNodeControl = this.DTMUI as IGUIView;
			if(iItNodeControl != null)
				iItNodeControl.Init(iGui);
		}

		#endregion
    }
}
