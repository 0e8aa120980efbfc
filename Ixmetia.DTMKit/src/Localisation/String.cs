using System;
using System.Collections;
using System.Collections.Generic;
using System.Resources;

using Ixmetia.DTMKit.Remoting;
using Ixmetia.IDTMKitRemote.Kernel;

using Ixmetia.Common.Localization;


namespace Ixmetia.DTMKit.Localisation
{
	/// <summary>
	/// Wraps a common-library localized string so it can be marshalled by reference and exposed
	/// through ILocalisationString.
	/// </summary>
	public class String : RemotingObject, ILocalisationString
	{
		private Ixmetia.Common.Localization.String mStringLocalized;

		/// <summary>
		/// Gets the values.
		/// </summary>
		/// <value>
		/// The values.
		/// </value>
		public Ixmetia.Common.Localization.LanguageDictionary Values
		{
			get
			{
				return mStringLocalized.Values;
			}
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="String"/> class.
		/// </summary>
		/// <param name="_str">The string.</param>
		public String(string _str)
		{
			mStringLocalized = new Ixmetia.Common.Localization.String(_str, false);
		}

		/// <summary>
		/// Returns the current value.
		/// </summary>
		/// <value>
		/// The value.
		/// </value>
		public string Value
		{
			get
			{
				return mStringLocalized.Value;
			}
			set
			{
				mStringLocalized.Value = value;
			}			
		}

		/// <summary>
		/// Sets the full resource ID.
		/// </summary>
		/// <value>
		/// The resource ID.
		/// </value>
		public string ResourceID
		{
			set
			{
				mStringLocalized.ResourceID = value;
			}
		}

		/// <summary>
		/// Adds the specified key/value pair to the System.Collections.HybridDictionary.
		/// </summary>
		/// <param name="_loc">The key.</param>
		/// <param name="_val">The value.</param>
		public void Add(string _loc, string _val)
		{
			mStringLocalized.Add(_loc, _val);
		}

		/// <summary>
		/// Gets the value for the given language.
		/// </summary>
		/// <param name="languageCode">The language code.</param>
		/// <returns>Value.</returns>
		string ILocalisationString.GetValue(string languageCode)
		{
			// An unknown language yields an empty string, never null. Callers therefore cannot
			// tell a missing language from an empty translation.
			if (Values.ContainsKey(languageCode))
			{
				return Values[languageCode];
			}

			return "";
		}

		/// <summary>
		/// Gets the available languages.
		/// </summary>
		/// <value>
		/// The languages.
		/// </value>
		string[] ILocalisationString.Languages
		{
			get
			{
				// Keys are copied into a new array, so changing it does not touch the dictionary.
				// Any non-string key becomes a null entry.
				ArrayList keyList = new ArrayList();
				keyList.AddRange(Values.Keys);

				string[] keys = new string[keyList.Count];
				for (int ii = 0; ii < keyList.Count; ii++)
				{
					keys[ii] = keyList[ii] as string;
				}

				return keys;
			}
		}

		/// <summary>
		/// Returns the current value.
		/// </summary>
		/// <value>
		/// The value.
		/// </value>
		string ILocalisationString.Value
		{
			get
			{
				return Value;
			}
		}
	}
}
