/*
 * Engine function holding display settings for parameter views: which views to show, and whether
 * and how often the display refreshes.
 */
namespace Ixmetia.DTMKit.DeviceDescription
{
	public class ParameterDisplayFunction : Ixmetia.DTMKit.Engine.Function
	{
		protected DTMBObase mBO;

		public ParameterDisplayFunction(DTMBObase bo) :base (bo.Kernel.Localization)
		{
			mBO = bo;
		}

		public bool PeriodicUpdate = false; // update display every UpdateTime

		public virtual ParameterViews Views
		{
			get { return (mBO.Kernel.Configuration.Parameters as Parameters).Manager.Views; }
		}

		/// <summary>
		/// Defaults to two minutes (days, hours, minutes, seconds, milliseconds).
		/// </summary>
		private System.TimeSpan mUpdateTime = new System.TimeSpan(0, 0, 2, 0, 0);
		public System.TimeSpan UpdateTime
		{
			get { return mUpdateTime; }
			set { mUpdateTime = value; }
		}
	}
}
