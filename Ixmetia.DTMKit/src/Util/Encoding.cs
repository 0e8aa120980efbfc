namespace Ixmetia.DTMKit.Util
{
	/// <summary>
	/// This Class provides commonly used text encodings.
	/// </summary>
	public class Encoding
	{
		private Encoding()
		{
		}

		/// <summary>
		/// The ISO Latin1 (ISO-8859-1) encoding.
		/// </summary>
		public static readonly System.Text.Encoding IsoLatin1 = System.Text.Encoding.GetEncoding(28591);
	}
}
