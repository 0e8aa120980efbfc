using System;
using System.IO;
using System.Reflection;
using System.Security;
using System.Runtime.InteropServices;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Globalization;
using System.Threading;

namespace RalleTec
{
	public class RegistrationFunctions
	{
		public RegistrationFunctions()
		{
		}

		/// <summary> Hinterlegt nach der COM-Registierung auch Versions-Infos</summary>
		public static bool RegisterAssembly(FileInfo assemblyFile)
		{
			try
			{
				ShowMessage("RegisterAssembly(System.IO.FileInfo assemblyFile): " + assemblyFile.FullName);

				// COM-Registrierung
				if (!COMRegistration(assemblyFile, false))
					return false;
				// Schreiben der Version-Informationen
				RegistrationVersionInfo(assemblyFile, false);

				SetEntryUpdateDeviceCatalog();
				return true;
			}
			catch(Exception ex)
			{
				ShowMessage("RegisterAssembly failed!",ex);
			}
			return false;
		}

		/// <summary> Entfernt die Versions-Infos einer Komponente</summary>
		public static bool UnregisterVersionInfo(FileInfo assemblyFile)
		{
			try
			{
				ShowMessage("UnregisterVersionInfo(System.IO.FileInfo assemblyFile): " + assemblyFile.FullName);
				// Entfernen der Version-Informationen
				RegistrationVersionInfo(assemblyFile, true);
				return true;
			}
			catch(Exception ex)
			{
				ShowMessage("UnregisterVersionInfo failed!",ex);
			}
			return false;
		}

		/// <summary> COM-Assembly registrieren bzw. deregistrieren</summary>
		/// <param name="assemblyFile">Assembly-Datei</param>
		/// <param name="unregister">true zum Deregistrieren</param>
		public static bool COMRegistration(FileInfo assemblyFile, bool unregister)
		{
			ShowMessage("COMRegistration(System.IO.FileInfo assemblyFile, bool unregister): " + assemblyFile.FullName + " " + unregister.ToString());

			// A missing file is reported and returns false without loading anything.
			if (assemblyFile.Exists)
			{
				Assembly assembly = Assembly.LoadFrom( assemblyFile.FullName );
			
				RegistrationServices regasm = new RegistrationServices();
				try
				{
					if (unregister)
					{
						regasm.UnregisterAssembly(assembly);
						ShowMessage(string.Format("COM-Assembly '{0}' unregistered!", assemblyFile.FullName));
					}
					else
					{
						// SetCodeBase writes the assembly's file location into the registry, so
						// the component can be loaded from outside the GAC; the cleanup methods
						// look for that CodeBase value.
						regasm.RegisterAssembly(assembly, AssemblyRegistrationFlags.SetCodeBase);
						ShowMessage(string.Format("COM-Assembly '{0}' registered!", assemblyFile.FullName));
					}
					return true;
				}
				catch (System.Exception ex)
				{
					ShowMessage(assemblyFile.FullName + ":  " +ex.Message,ex);

				}
			}	// if
			else
			{
				ShowMessage(string.Format("Assembly-File '{0}' doesn't exist",assemblyFile.FullName));
			}
			return false;
		} // COMRegistration

		/// <summary> registriert die Versions-Informationen einer Komponente</summary>
		public static bool RegistrationVersionInfo(FileInfo assemblyFile, bool unregister)
		{
			ShowMessage("RegistrationVersionInfo(System.IO.FileInfo assemblyFile, bool unregister)");

			try
			{
				Assembly assembly = Assembly.LoadFrom(assemblyFile.FullName);
				object[] customAttributes = assembly.GetCustomAttributes(typeof(AssemblyProductAttribute), false);
				// Assemblies without a product attribute, or with an empty one, return false
				// without any message.
				if (customAttributes.Length > 0)
				{
					AssemblyProductAttribute attribute = (AssemblyProductAttribute) customAttributes[0];
					string product = attribute.Product;

					if(product.Length >0)
					{
						// The product attribute must read "name, version, date". With fewer than
						// three comma parts, value[1] or value[2] throws, and the catch logs it
						// and returns false. For example, "Foo Bar, 1.2, 2020" gives the values
						// VersionNumberFooBar = "1.2" and VersionDateFooBar = "2020".
						string[] value = product.Split(',');

						string bezeich = value[0];
						bezeich = bezeich.Replace(" ", "").Trim();
						string ver = value[1].Trim ();
						string date = value[2].Trim();

						string nameNummer = String.Format("VersionNumber{0}", bezeich);
						string nameDatum = String.Format("VersionDate{0}", bezeich);

						const string DRASATOR_SECTION = @"Software\DRASATOR\FDT";
						// Registrierungsdatenbank öffnen 
						RegistryKey key = Registry.LocalMachine.OpenSubKey(DRASATOR_SECTION,true); 
						// The key under HKLM is created when missing, which needs administrative
						// rights; otherwise the exception is logged.
						if(key==null)
						{
							key = Registry.LocalMachine.CreateSubKey(DRASATOR_SECTION);
						}
					
						if (unregister)
						{
							// DeleteValue throws when the value is absent, so unregistering twice
							// reports an error and returns false.
							key.DeleteValue(nameNummer);
							key.DeleteValue(nameDatum);
						}
						else
						{
							key.SetValue(nameNummer,ver);
							key.SetValue(nameDatum,date);
						}
						key.Close();
						return true;
					}
				}	
			}
			catch(System.Exception ex)
			{
				ShowMessage("Fehler beim Registrieren der Versions-Informationen:  "+ ex.Message,ex);
			}
			return false;
		} // RegistrationVersionInfo 

		/// <summary>
		/// Hinterlegt einen Wert an der Position "HKLM\Software\QuaneVel Edition 2"
		/// um dem Host zu signalisieren, dass der Device-Catalog neu geladen werden soll 
		/// </summary>
		public static bool SetEntryUpdateDeviceCatalog()
		{
			ShowMessage("SetEntryUpdateDeviceCatalog()");
			
			try
			{
				const string QUANEVEL_REGISTRY_ROOT = @"Software\QuaneVel Edition 2";
				// Registrierungsdatenbank öffnen 
				RegistryKey key = Registry.LocalMachine.OpenSubKey(QUANEVEL_REGISTRY_ROOT,true); 
				// When the host's key is missing, nothing is created, so the signal is only set
				// for an installed host.
				if(key == null)
				{
					ShowMessage("Registry key 'HKLM\\Software\\QuaneVel Edition 2' not found");
					return false;
				}

				// Stored as a DWORD of 1; the host is expected to reload its device catalog when
				// it sees this flag.
				key.SetValue("REGISTRYCHANGED",1);
				key.Close();
				ShowMessage("Registry-Value for the automatic update of the device catalog is changed!");
				return true;
			}	
			catch(Exception ex)
			{				
				ShowMessage(ex.Message,ex);
				return false;
			}
		}	// SetEntryUpdateDeviceCatalog

		/// <summary> Ausgabe des Meldungsstrings nebst Infos über ex-Objekt</summary>
		/// <param name="message">auszugebender Meldungsstring</param>
		/// <param name="ex">Ex-Objekt, dessen ToString-String mit ausgegeben wird</param>
		public static void ShowMessage(string message, Exception ex)
		{
			// Nachricht ausgeben
			message += Environment.NewLine + ex.ToString();
			ShowMessage(message);

		} // ShowMessage

		/// <summary> Ausgabe des Meldungs-Strings als Zeile auf der Konsole</summary>
		public static void ShowMessage(string message)
		{
			Console.WriteLine(message);
		} // ShowMessage

		/// <summary> Ausgabe des Meldungs-Strings auf der Konsole ohne Zeilenumbruch</summary>
		private static void ShowMessage2(string message)
		{
			Console.Write(message);
		} // ShowMessage2

		/// <summary> Entfernt Registry-KEYS, die auf nicht matchende Implementierungen verweisen</summary>
		/// <returns>true wenn alle Einträge erfolgreich gelöscht wurden, false sonst</returns>
		public static bool RemoveUnusedRegistryCOMEntriesDRASATOR()
		{
			ShowMessage("RemoveUnusedRegistryCOMEntriesDRASATOR()");
			RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"CLSID", true);

			if(key	!=null)
			{
				ShowMessage(string.Format("Cleaning Registry Key Node '{0}'", key.Name));
				ShowMessage(string.Format("Please Wait..."));
				// muss vom Array, weil die Collection im Loop verÑndert wird
				foreach(string subKeyName in key.GetSubKeyNames() )
				{
					if(subKeyName.StartsWith("{"))
					{
						try
						{
							RegistryKey subKey = key.OpenSubKey(subKeyName);
        
							if(subKey	!=null)
							{
								RegistryKey subKey2 = subKey.OpenSubKey("ProgID");
        
								if(subKey2	!=null)
								{               
									object val = subKey2.GetValue("");
									string val2 = Convert.ToString(val);
									if (val2.ToUpper().StartsWith("DRASATOR"))
									{
										RegistryKey subKey3 = subKey.OpenSubKey("InprocServer32"); 
										if(subKey3	!=null)
										{
											object val3 = subKey3.GetValue("CodeBase");
											// A DRASATOR class whose InprocServer32 has no CodeBase
											// is deleted, along with its whole subtree.
											if(val3 == null)
											{													
												// Kill dat Sucker!
												try
												{
													// Takes the text from the last "{" onward, which is
													// the CLSID subkey name relative to the CLSID key.
													string tKeyIdentifier = subKey.Name.Substring( subKey.Name.LastIndexOf("{")); 
													ShowMessage2(string.Format("Deleting Key'{0}':  ", tKeyIdentifier));
													key.DeleteSubKeyTree(tKeyIdentifier);
													ShowMessage2("succeeded!" + Convert.ToChar(13) + Convert.ToChar(10));
												}
												catch(System.Exception)
												{
													ShowMessage2("failed!" + Convert.ToChar(13) + Convert.ToChar(10));
												}
											}
											subKey3.Close();
										}
									}
									subKey2.Close();
								}
							}	// if subkey
						}	// try
						catch(System.Security.SecurityException ex)
						{
							ShowMessage(subKeyName + ":\t" + ex.Message,ex);
						}
					} //if
				} // foreach
			} // key != null

			ShowMessage(((char)13) +""+((char)10));
			RegistryKey key2 = Registry.ClassesRoot;
			if(key2 != null)
			{
				ShowMessage(string.Format("Cleaning Registry Key Node '{0}'", key2.Name));
				ShowMessage(string.Format("Please Wait..."));
				// muss vom Array, weil die Collection im Loop verändert wird
				foreach(string subKeyName in key2.GetSubKeyNames() )
				{
					// Second pass: a DRASATOR ProgID whose CLSID no longer exists under HKCR\CLSID
					// is removed. Running after the first pass catches ProgIDs orphaned by that
					// pass. As in the first pass, the name is compared upper-cased.
					if(subKeyName.ToUpper().StartsWith("DRASATOR"))
					{
						RegistryKey subKey = key2.OpenSubKey(subKeyName, true);
        
						if(subKey	!=null)
						{
							RegistryKey subKey2 = subKey.OpenSubKey("CLSID");
        
							if(subKey2	!=null)
							{               
								object val = subKey2.GetValue("");

								if(val != null)
								{
									string clsID = Convert.ToString(val);
									// Uses the CLSID key opened in the first pass, which is null
									// when HKCR\CLSID could not be opened.
									RegistryKey testKey = key.OpenSubKey(clsID);
									if(testKey == null)
									{
										// Kill dat Sucker!
										try
										{
											ShowMessage2(string.Format("Deleting Key '{0}':  ", subKeyName));
											key2.DeleteSubKeyTree(subKeyName);
											ShowMessage2("succeeded!" + Convert.ToChar(13) + Convert.ToChar(10));
										}
										catch(System.Exception)
										{
											ShowMessage2("failed!" + Convert.ToChar(13) + Convert.ToChar(10));
										}
									}
									else
									{
										testKey.Close();
									}
								}
								subKey2.Close();
							}
						}	// if subkey
					} //if
				} // foreach
			}

			if(key2 != null)
				key2.Close();
			if(key !=null)
				key.Close();

			// Always returns true; individual deletion failures are only printed.
			return true;
		} // RemoveUnusedRegistryCOMEntriesDRASATOR

		/// <summary>
		/// getCurrentCLSID gets the current GUID that is registered for the given ProgID
		/// </summary>
		/// <param name="progID">the progID of the type which registrated CLSID is requested</param>
		/// <returns>the current registered CLSID</returns>
		private static string GetCurrentCLSID(string progID)
		{
			// Returns the CLSID of the first ProgID that starts with the given prefix,
			// case-insensitively, or the empty string when none matches.
			RegistryKey key = Registry.ClassesRoot;
			string[] progs = key.GetSubKeyNames();
			if(progs.Length > 0)
			{
				foreach(string prog in progs)
				{
					if(prog.ToUpper().StartsWith(progID.ToUpper()))
					{
						try
						{
							RegistryKey id = key.OpenSubKey(prog).OpenSubKey("CLSID");
							if(id !=null)
							{
								object val = id.GetValue("");
								return Convert.ToString(val);
							}
						}
						catch(System.Exception ex)
						{
							ShowMessage(ex.Message,ex);
						}
					}
				} // foreach
			} // if
			return "";
		} // getCurrentCLSID

		/// <summary> Alte Versionseinträge für Komponenten der Firma DRASATOR werden 
		/// aus der Registrierung gelöscht</summary>
		/// <param name="assemblyFile"> Pfad zur neueren Version der Komponente, deren alte
		/// Versionen deregistriert werden sollen</param>
		public static void RemoveOldDRASATORComRegistrationEntries(FileInfo assemblyFile)
		{
			Assembly assembly = Assembly.LoadFrom(assemblyFile.FullName);

			// Versionsummer des übergebenen Assemblys ermitteln
			Version curAssemblyVersion = assembly.GetName().Version;

			// InprocServer32 - Eintrag der CLSID der COM-Registry mit progID def. DRASATOR ermitteln
			RegistryKey cLSIDKey = Registry.ClassesRoot.OpenSubKey(@"CLSID", true);

			if(cLSIDKey	!=null)
			{
				// muss vom Array, weil die Collection im Loop verändert wird
				foreach(string subKeyName in cLSIDKey.GetSubKeyNames() )
				{
					if(subKeyName.StartsWith("{"))
					{
						RegistryKey subKey			= cLSIDKey.OpenSubKey(subKeyName);
						if(subKey	!=null)
						{
							RegistryKey progIdKey	= subKey.OpenSubKey("ProgID");
							if ( progIdKey != null )
							{
								// Only DRASATOR classes are examined, and only when InprocServer32
								// lists more than one version subkey.
								if ( Convert.ToString( progIdKey.GetValue("") ).ToUpper().StartsWith("DRASATOR") )
								{
									RegistryKey subKey3 = subKey.OpenSubKey("InprocServer32", true); 
									if(subKey3	!=null)
									{
										// alle gespeicherten Assemblyversionen ermtteln 
										string[] arrVersionStrings = subKey3.GetSubKeyNames();
										if(arrVersionStrings.Length > 1)
										{
											// [0] ist immer das Element mit der ersten, die anderen, falls vorhnden, die späteren registrierten Versionen
											RegistryKey firstKey	= subKey3.OpenSubKey(arrVersionStrings[0], true);
											if(firstKey != null)
											{
												// Only the first version subkey's CodeBase is
												// compared, by file name after the last '/', against
												// the new assembly file.
												string tmp				= Convert.ToString(firstKey.GetValue("CodeBase"));
												if (tmp != null && tmp.Length > 0 )
												{
													// rausziehen des Filenamens
													string assemblyNameFromRegistry = tmp.Substring(tmp.LastIndexOf('/') + 1);

													// bei passendem Code Base sollen die alten Versionen gelöscht werden
													if ( string.Compare( assemblyNameFromRegistry, 
														assemblyFile.Name, 
														true ) == 0 )
													{
														// Alle alten Versionsinformationen löschen, da durch die neue Registrierung der
														// Hauptschlüssel mit gelöschtwird,  nun auch keine Originalinformationen mehr vorhanden sind
														foreach(string version in arrVersionStrings)
														{
															// VersionString in Version Objekt umwandeln
															Version iterVersion = new Version(version);
															// The entry matching the new assembly's version is
															// kept, and its Assembly value is copied up to
															// InprocServer32 itself; every other version subtree
															// is deleted.
															if ( iterVersion == curAssemblyVersion )
															{
																// aktuelle Versionsinformationen heruasholem und nach Löschung der 
																// alten Informationen wieder reinschreiben
																RegistryKey aktKey = subKey3.OpenSubKey(version, true);
																if (aktKey != null)
																{
																	string aktVal = aktKey.GetValue("Assembly").ToString();
																	subKey3.SetValue("Assembly", aktVal);
																}
															}
															else
															{
																// alle alten Versionsinformationen löschen
																subKey3.DeleteSubKeyTree(version);
															}
														} // foreach Versionen
													}
												} 
											} 
										} 
									}
								}
							}
						}	// if subkey
					} //if subKeyName
				} // foreach
			} // cLSIDKey != null

		} // RemoveOldDRASATORComRegistrationEntries

		/// <summary> Entfernt alle Com-Registrierungs-Einträge DRASATOR - "*" </summary>
		/// <param name="progIDPattern">Anfang der zu entfernenden ProgIDs</param>
		public static void RemoveRegistryCOMEntries(string progIDPattern) 
		{
			ShowMessage("RemoveRegistryCOMEntries(string progIDPattern): " + progIDPattern);
			RegistryKey progIDKey = Registry.ClassesRoot;

			if(progIDKey != null)
			{
				string[] progs = progIDKey.GetSubKeyNames();
				if(progs.Length > 0)
				{
					foreach(string prog in progs)
					{
						// The prefix is compared against the upper-cased name, so the pattern has
						// to be given in upper case, as in "DRASATOR".
						if(prog.ToUpper().StartsWith(progIDPattern))
						{
							try
							{
								ShowMessage(@"Deleting '" + prog + @"'");
								progIDKey.DeleteSubKeyTree(prog);
							}
							catch(Exception ex)
							{
								ShowMessage(@"failed: " + ex.Message);
							}
						}
					} // foreach
				} // if
				progIDKey.Close();
			} // if != null


			// After the ProgID keys are removed, every CLSID whose ProgID starts with the pattern
			// is deleted too.
			RegistryKey key = Registry.ClassesRoot.OpenSubKey(@"CLSID", true);

			if(key != null)
			{
				// muss vom Array, weil die Collection im Loop verändert wird
				foreach(string subKeyName in key.GetSubKeyNames())
				{
					if(subKeyName.StartsWith("{"))
					{
						try
						{
							RegistryKey subKey = key.OpenSubKey(subKeyName);
        
							if(subKey	!=null)
							{
								RegistryKey subKey2 = subKey.OpenSubKey("ProgID");
								if(subKey2 != null)
								{
									if(Convert.ToString(subKey2.GetValue("")).ToUpper().StartsWith(progIDPattern))
									{
										try
										{
											key.DeleteSubKeyTree(subKeyName);
											ShowMessage(@"Deleting '" + subKeyName + @"'");
										}
										catch(Exception ex)
										{
											ShowMessage(@"failed: " + ex.Message);
										}
	
									}
									subKey2.Close();
								}
								subKey.Close();
        
							}	// if subkey
						}	// try
						catch(System.Exception ex)
						{
							ShowMessage(subKeyName + ":\t" + ex.Message);
						}
					} //if
				} // foreach
				key.Close();
			} // key != null
		} // RemoveRegistryCOMEntries

		/// <summary> Aufruf des <see cref="ComPortSelectionDialog"/> in Abhängigkeit von der eingestellten
		/// Sprache.</summary>
		/// <param name="dialogLanguage">Sprache des Dialogs</param>
		public static void SetComPort(string dialogLanguage)
		{
			try
			{
				// Sets the UI culture before the dialog is built, so that its localized resources
				// load in that language. An unknown culture name throws and is printed, and then
				// no dialog is shown.
				Thread.CurrentThread.CurrentUICulture = new CultureInfo(dialogLanguage);	
			
				ComPortSelectionDialog dlg = new ComPortSelectionDialog();
				dlg.ShowDialog(); 
			}
			catch(Exception ex)
			{
				ShowMessage(ex.ToString());
			}
		} // SetComPort

	} // class

}
