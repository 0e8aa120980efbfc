/*
 * A string-to-string dictionary that forwards every member to an inner StringDictionary and
 * inherits from RemotingObject. Because StringDictionary lowercases keys, lookups ignore case.
 */
using System.Collections.Generic;
using System.Collections.Specialized;

namespace Ixmetia.DTMKit.Localisation
{
	public class LanguageDictionary : Remoting.RemotingObject
	{
		private StringDictionary mStringDictionary = new StringDictionary();

		public LanguageDictionary()
		{
		}


		#region IDictionary Members

		public int Count
		{
			get
			{
				return mStringDictionary.Count;
			}
		}

		public System.Collections.ICollection Keys
		{
			get
			{
				return mStringDictionary.Keys;
			}
		}

		public System.Collections.ICollection Values
		{
			get
			{
				return mStringDictionary.Values;
			}
		}

		public string this[string key]
		{
			get
			{
				// A missing key returns null rather than throwing.
				return mStringDictionary[key];
			}
			set
			{
				// Setting a value adds the key or overwrites its existing value.
				mStringDictionary[key] = value;
			}
		}
		#endregion

		#region IDictionary functions
		public void Add(string key, string value)
		{
			// Unlike the indexer setter, Add throws when the key already exists.
			mStringDictionary.Add(key, value);
		}


		public void Clear()
		{
			mStringDictionary.Clear();
		}

		public bool ContainsKey(string key)
		{
			return mStringDictionary.ContainsKey(key);
		}

		public bool ContainsValue(string value)
		{
			return mStringDictionary.ContainsValue(value);
		}

		public void Remove(string key)
		{
			// Removing a key that is not present does nothing.
			mStringDictionary.Remove(key);
		}
		#endregion
	}
}
