/*
 * Reads DWORD and string values from the Windows registry under a base path whose segments are
 * separated by '/'. Open resolves the first segment under HKEY_LOCAL_MACHINE, falls back to
 * HKEY_CURRENT_USER, then walks the remaining segments. The getters return 0 or "" whenever the
 * key or value is missing or has another type.
 */
using System;
using Microsoft.Win32;
using System.Security.Permissions;
using System.Security.Principal;

using log4net;
using Ixmetia.DTMKit.Engine;

namespace Ixmetia.DTMKit.Util
{
	/// <summary>
	/// This Class provides an util class to acess to the Windows Registry.
	/// </summary>
	public class Registry
	{
		ILog mLogger; // Log file
		private string mRegistryPath;

		public Registry( string _path )
		{
			this.mRegistryPath = _path;
			this.mLogger = log4net.LogManager.GetLogger(Kernel.ErrorLoggerName);
		}

		/// <summary>
		/// Path example: base "Soft/App" and key "Cfg" open "Soft/App/Cfg". A null key makes
		/// k.GetValue throw, and a non-int value makes the cast throw; both land in the catch and
		/// yield 0.
		/// </summary>
		public int GetDWORD ( string key, string nm )
		{
			int val = 0;
			try 
			{
				string path = mRegistryPath + "/" + key;
				RegistryKey k = Open( path );
				object o = k.GetValue(nm);
				if (o == null) 
				{					
					k = Open(path);
					if (k != null) 
					{
						o = k.GetValue(nm);
					}
				}
				val = (int)o;
			} 
			catch 
			{
				val = 0;
			}
			return val;
		}

		private static string SubstRegistry(string s, string variable, string varval)
		{
			int idx = s.IndexOf( variable );
			if (idx < 0) return s;
			string prefix = "";
			if ( idx > 0 ) prefix = s.Substring(0, idx);
			s = prefix + varval + s.Substring( idx + variable.Length, s.Length - idx - variable.Length );
			return s;
		}

		/// <summary>
		/// Returns its input unchanged, so GetString passes values through exactly as stored.
		/// </summary>
		private string SubstRegistry(string s) 
		{
			return s;
		}

		public string GetString ( string key, string nm ) 
		{
			string val = "";
			try 
			{
				string path = mRegistryPath + "/" + key;
                RegistryKey k = Open(path );
                object o = k.GetValue(nm);
				if (o == null) 
				{					
					k = Open(path );
					if (k != null) 
					{
						o = k.GetValue(nm);
					}
				}
                // A non-string value throws InvalidCastException here and is reported as "".
                val = (string)o;
				if (val == null) val = "";
			} 
			catch 
			{ 
				val = "";
			}
			val = this.SubstRegistry(val);
			return val;			
		}

		private RegistryKey Open (string path ) 
		{
			// Only the first segment chooses the hive: if it exists under LocalMachine,
			// CurrentUser is never tried, even when deeper segments are missing there. Returns
			// null as soon as any segment cannot be opened.
			string[] parts = path.Split(new char [] { '/' });
			if (parts.Length == 0) return null;
    
			RegistryKey key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey(parts[0]);
			if (key == null) 
			{
				key = Microsoft.Win32.Registry.CurrentUser.OpenSubKey(parts[0]);
			}
			for (int i = 1; i < parts.Length; i++) 
			{
				if (key == null) break;
				key = key.OpenSubKey(parts[i]);
			}
			return key;
		}
	}
}
