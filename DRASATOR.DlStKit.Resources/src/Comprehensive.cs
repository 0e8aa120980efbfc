namespace DRASATOR.DlStKit.Resources.Constants
{
	/// <summary>
	/// Summary description for Comprehensive.
	/// </summary>
	public class Comprehensive
	{
		/// <summary>
		/// Pumpendriveorder-Objekt
		/// </summary>
		public static string PMPDOrder = "Comprehensive.PMPDOrder";
	}
}
