/*
 * Maps long keys to localized labels, each key optionally carrying a Dependency that decides
 * whether it is currently offered. Add and AddDependency refuse a duplicate key, returning false
 * and keeping the stored entry. Sorted key lists are built on demand, and remote clients receive
 * labels wrapped in proxies.
 */
namespace Ixmetia.DTMKit.DeviceDescription
{
	public class Enumeration : Ixmetia.Common.Remoting.RemotingObject,
	Ixmetia.IDTMKitRemote.Kernel.IEnumeration
	{
		public Enumeration()
		{
		}

		System.Collections.Hashtable mLabels = new System.Collections.Hashtable();
		System.Collections.Hashtable mDependencies = new System.Collections.Hashtable();

		/// <summary>
		/// Empties only the labels; registered dependencies stay.
		/// </summary>
		public void Clear() { mLabels.Clear(); }
		public bool ContainsKey(long key) { return mLabels.ContainsKey(key); }
		public bool Add(long key, Ixmetia.Common.Localization.Label str)
		{
			if (mLabels.ContainsKey(key)) return false;
			mLabels.Add(key, str);
			return true;
		}
		public bool AddDependency(long key, Dependency dependency)
		{
			if (mDependencies.ContainsKey(key)) return false;
			mDependencies.Add(key, dependency);
			return true;
		}
		public Dependency GetDependency(long key)
		{
			if (mDependencies.ContainsKey(key))
				return (Dependency)mDependencies[key];
			return null;
		}
		public void Remove(long key) { mLabels.Remove(key); }
		public Ixmetia.Common.Localization.Label this[long key]
		{
			get
			{
				if (mLabels.ContainsKey(key))
					return mLabels[key] as Ixmetia.Common.Localization.Label;
				return null;
			}
		}
		public int NEnums { get { return mLabels.Count; } }
		public System.Collections.ICollection Values { get { return mLabels.Values; } }
		public System.Collections.ICollection Keys { get { return mLabels.Keys; } }

		// returns the available keys in respect to the dependency
		public long[] GetAvailableKeys(ParameterDataSet dataSet)
		{
			// A key is available when it has no dependency or its dependency holds; e.g. keys 5, 1
			// and 3, with 3's dependency failing, give [1, 5].
			System.Collections.ArrayList ret = new System.Collections.ArrayList();
			foreach (long key in mLabels.Keys)
			{
				if (!mDependencies.ContainsKey(key) || ((Dependency)mDependencies[key]).CompareDependencyValue(dataSet))
				{
					ret.Add(key);
				}
			}

			// return empty array instead of null
			if (ret.Count == 0)
				return new long[0];

			ret.Sort();						// sort the keys ascending
			return (long[])ret.ToArray(typeof(long));
		}

		/// <summary>
		/// Reused buffer for GetLowestKey, rebuilt on every call.
		/// </summary>
		System.Collections.ArrayList sortedKeys = new System.Collections.ArrayList();
		public int GetLowestKey()
		{
			sortedKeys.Clear();
			sortedKeys.AddRange(mLabels.Keys);
			sortedKeys.Sort();
			// Requires at least one label, since indexing an empty list throws; a key outside the
			// int range makes ToInt32 throw.
			return System.Convert.ToInt32(sortedKeys[0]);
		}

		#region IEnumeration Members
		System.Collections.ICollection Ixmetia.IDTMKitRemote.Kernel.IEnumeration.Ordinals
		{
			get
			{
				System.Collections.ArrayList ret = new System.Collections.ArrayList(mLabels.Keys);
				ret.Sort();
				return ret;
			}
		}

		/// <summary>
		/// Wraps the label in a new proxy on each access; unknown keys give null.
		/// </summary>
		Ixmetia.IDTMKitRemote.Kernel.ILabel Ixmetia.IDTMKitRemote.Kernel.IEnumeration.this[long index]
		{
			get
			{
				if (mLabels.ContainsKey(index))
					return
						new Ixmetia.DTMKit.Localisation.RemoteProxyLabel((Ixmetia.Common.Localization.Label)mLabels[index]);
				return null;
			}
		}
		#endregion


	}
}
