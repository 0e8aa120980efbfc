/*
 * Stores functions in a Hashtable keyed by FunctionId, allowing one function per id.
 */
using System;
using System.Collections;
using Ixmetia.Common.Remoting;

namespace Ixmetia.DTMKit.Engine
{
	public class FunctionList:RemotingObject
	{
		private Hashtable mHashtable = new Hashtable();
        public string Label = "functions";
        public string Name = "functions";
        public string Help = "";

		public FunctionList()
		{
		}

		/// <summary>
		/// Returns false for the unset id -1 or when the id is already taken, since Hashtable.Add
		/// throws on a duplicate key and that exception is caught.
		/// </summary>
		public bool Add(Function f)
		{
			if(f.FunctionId == -1)
			{
				return false;
			}
			try
			{
				mHashtable.Add(f.FunctionId, f);
			}
			catch(Exception)
			{
				return false;
			}
			return true;
		}
		public bool Remove(Function f)
		{
			return this.Remove(f.FunctionId);
		}
		public bool Remove(int functionID)
		{
			if(mHashtable.ContainsKey(functionID))
			{
				mHashtable.Remove(functionID);
				return true;
			}
			return false;
		}
		public ICollection Values
		{
			get {return mHashtable.Values;}
		}
		public int Count
		{
			get
			{
				if(mHashtable == null)
					return 0;
				return mHashtable.Count;
			}
		}
		public Function Get(int functionId)
		{
			if(mHashtable.ContainsKey(functionId))
			{
				return (Function)(mHashtable[functionId]);
			}
			return null;
		}
		/// <summary>
		/// Enumerates DictionaryEntry pairs, not Function objects; use Values to iterate the
		/// functions.
		/// </summary>
		public IEnumerator GetEnumerator()
		{
			return mHashtable.GetEnumerator();
		}
	}
}
