using Ixmetia.Common.Localization;

using Ixmetia.DTMKit.Remoting;


namespace Ixmetia.DTMKit.Localisation
{
	/// <summary>
	/// Static facade that forwards every member to the common localisation manager. Deriving from
	/// RemotingObject lets instances be marshalled by reference.
	/// </summary>
	public class Manager : RemotingObject
	{
		/// <summary>
		/// Gets or sets the current localisation language.
		/// </summary>
		/// <value>
		/// The current.
		/// </value>
		public static string Current
		{
			get
			{
				return Ixmetia.Common.Localization.Manager.Current;
			}
			set
			{
				// This sets shared static state, so the change affects every caller in the
				// process.
				Ixmetia.Common.Localization.Manager.Current = value;
			}
		}

		/// <summary>
		/// Gets the default localisation language (the local windows language).
		/// </summary>
		public static string Default
		{
			get
			{
				return Ixmetia.Common.Localization.Manager.Default;
			}
		}

		/// <summary>
		/// Adds available language for a DTM.
		/// </summary>
		public static void AddAvailableLanguage(string loc)
		{
			Ixmetia.Common.Localization.Manager.AddAvailableLanguage(loc);
		}

		/// <summary>
		/// Return the available languages as dictionary.
		/// </summary>
		/// <value>
		/// The available languages.
		/// </value>
		public static System.Collections.Specialized.StringDictionary AvailableLanguages
		{
			get
			{
				return Ixmetia.Common.Localization.Manager.AvailableLanguages;
			}
		}

		/// <summary>
		/// Sets the locale for loc based on current language.
		/// </summary>
		public static void SetLocale()
		{
			Ixmetia.Common.Localization.Manager.SetLocale();
		}

		/// <summary>
		/// Gets the current culture info based on the current language.
		/// </summary>
		/// <value>
		/// The current culture info.
		/// </value>
		public static System.Globalization.CultureInfo CurrentCulture
		{
			get
			{
				return Ixmetia.Common.Localization.Manager.CurrentCulture;
			}
		}

		/// <summary>
		/// Gets the resource string.
		/// </summary>
		/// <param name="fullResourceID">The full resource ID.</param>
		/// <returns>Localised string.</returns>
		public static string GetResString(string fullResourceID)
		{
			return Ixmetia.Common.Localization.Manager.GetResString(fullResourceID);
		}

		/// <summary>
		/// Returns a localised string with multiple format place holders.
		/// </summary>
		/// <param name="fullresourceID">The full resource ID.</param>
		/// <param name="args">The arguments.</param>
		/// <returns></returns>
		public static string GetResString(string fullresourceID, params object[] args)
		{
			// args fill the format placeholders of the string looked up for fullresourceID.
			return Ixmetia.Common.Localization.Manager.GetResString(fullresourceID, args);
		}

		/// <summary>
		/// Gets the resource icon.
		/// </summary>
		/// <param name="_stateIcon">The state icon.</param>
		/// <returns>Icon.</returns>
		public static System.Drawing.Icon GetResIcon(FDTStateIcon _stateIcon)
		{
			// USER has no built-in resource name, so null is returned without attempting a lookup.
			if (_stateIcon == FDTStateIcon.USER)
			{
				return null;
			}

			// The name is built as DefaultIconResource + enum member name + ".ico". For a member
			// named S, that is DefaultIconResource + "S.ico".
			return Ixmetia.Common.Localization.Manager.GetResIcon(Ixmetia.DTMKit.Config.DefaultIconResource + _stateIcon.ToString() + ".ico");
		}

		/// <summary>
		/// Gets the resource icon.
		/// </summary>
		/// <param name="fullresourceID">The full resource ID.</param>
		/// <returns>Icon.</returns>
		public static System.Drawing.Icon GetResIcon(string fullresourceID)
		{
			return Ixmetia.Common.Localization.Manager.GetResIcon(fullresourceID);
		}

		/// <summary>
		/// Gets the icon from filepath.
		/// </summary>
		/// <param name="filepath">The filepath.</param>
		/// <returns></returns>
		public static System.Drawing.Icon GetIconFromFilepath(string filepath)
		{
			return Ixmetia.Common.Localization.Manager.GetIconFromFilepath(filepath);
		}

		/// <summary>
		/// Gets the resource image.
		/// </summary>
		/// <param name="fullresourceID">The full resource ID.</param>
		/// <returns>Image.</returns>
		public static System.Drawing.Image GetResImage(string fullresourceID)
		{
			return Ixmetia.Common.Localization.Manager.GetResImage(fullresourceID);
		}

		/// <summary>
		/// Gets the resource image.
		/// </summary>
		/// <param name="_stateIcon">The state icon.</param>
		/// <returns>Image.</returns>
		public static System.Drawing.Image GetResImage(FDTStateIcon _stateIcon)
		{
			if (_stateIcon == FDTStateIcon.USER)
			{
				return null;
			}

			// This uses the image prefix but still the ".ico" extension, so state images must be
			// stored under .ico names.
			return Ixmetia.Common.Localization.Manager.GetResImage(Ixmetia.DTMKit.Config.DefaultImageResource + _stateIcon.ToString() + ".ico");
		}
	}
}
