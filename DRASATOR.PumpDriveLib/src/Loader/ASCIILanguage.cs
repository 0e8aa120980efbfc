/*
 * Maps an integer value to a two-letter language code through a fixed switch of fourteen cases.
 * Any value outside the table leaves the code null, so every caller must handle a null result.
 */
namespace DRASATOR.PumpDriveLib.Loader
{
	/// <summary>
	/// Summary description for ASCIILanguage.
	/// </summary>
	internal class ASCIILanguage
	{
		public static string Code(int val)
		{
			string code = null;
			switch(val)
			{
				case 25966:
					code = "en";
					break;
				case 25701:
					code = "de";
					break;
				case 26996:
					code = "it";
					break;
				case 28268:
					code = "nl";
					break;
				case 29558:
					code = "sv";
					break;
				case 25971:
					code = "es";
					break;
				case 25697:
					code = "da";
					break;
				case 28271:
					code = "no";
					break;
				case 27233:
					code = "ja";
					break;
				case 26217:
					code = "fi";
					break;
				case 29810:
					code = "tr";
					break;
				case 27503:
					code = "ko";
					break;
				case 31336:
					code = "zh";
					break;
				case 26226:
					code = "fr";
					break;
			}
			// Null comes back for zero, negative values and any other value absent from the
			// switch.
			return code;
		}
	}
}
