using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Resources;
using Microsoft.Win32;

/*
  *  -r pfadName                -register
  *  -dr pfadName               -register nach Lˆschung der Registry-Einträge
  *  -u pfadName                -unregister
  *  -rv pfadName               -Register version information
  *  -uv pfadName               -Unregister version information
  *  -rnv pfadName              -Register without any version information
  *  -unv pfadName              -Unregister without any version information
  *  -d                         -Remove incomplete registry entries
  *  -setComPort:DialogSprache  -Open windows form "ComPortSelectionDialog" to select an available COM-Port
  *  -rc                        -Set registry entry "REGISTRYCHANGED" for automatic update of the device catalog of QuaneVel
  *  -cleanOldComEntries        -Delete old COM entries for app DRASATOR
  *  -cleanProgIDs              -Remove all COM entries with progid DRASATOR
  */
namespace ComReg
{
	public class ComRegistration
	{
		[STAThread]
		static void Main(string[] args)
		{


			try
			{
				FileInfo			file = null;
				string				pfadName = "";
				string				param = "";

				switch (args.Length)
				{
					case 1:
							// One argument starting with "-" selects a maintenance switch; any
							// other single argument is a path that is cleaned up and then fully
							// registered.
							if (args[0].Substring(0,1).Equals("-"))
							{
								param = args[0];
								// String.Compare with ignoreCase true makes the switches
								// case-insensitive.
								if (String.Compare(param, "-d", true) == 0)
								{
									RalleTec.RegistrationFunctions.RemoveUnusedRegistryCOMEntriesDRASATOR();
								}
								else
								if (String.Compare(param, "-rc", true) == 0)
								{
									RalleTec.RegistrationFunctions.SetEntryUpdateDeviceCatalog();
								}
								else
								if(String.Compare(param, "-cleanProgIDs", true) == 0)
								{
									RalleTec.RegistrationFunctions.RemoveRegistryCOMEntries("DRASATOR");
								}
								// -setcomport:de  oder -setcomport
								else
								if (param.IndexOf("-setcomport", StringComparison.OrdinalIgnoreCase) != -1)
								{
									string lang = "en";

									// Sprache gesetzt
									if (param.IndexOf(":") != -1)
									{
										string [] params1 = param.Split(':');
										// A value like "-setcomport:a:b" splits into three parts
										// and keeps the default language "en".
										if (params1.Length == 2)
											lang = params1[1];
									}

									RalleTec.RegistrationFunctions.SetComPort(lang);

								}
							}
							else
							{
								pfadName = args[0];
								file = new FileInfo(pfadName);

								// Stale DRASATOR COM entries are removed before registering so that
								// the new registration is not mixed with entries whose component
								// is gone.
								RalleTec.RegistrationFunctions.RemoveUnusedRegistryCOMEntriesDRASATOR();
								RalleTec.RegistrationFunctions.RegisterAssembly(file);
							}
							break;
					case 2:
							param = args[0];
							pfadName = args[1];
							file = new FileInfo(pfadName);

							if (String.Compare(param, "-r", true) == 0)
							{
								RalleTec.RegistrationFunctions.RegisterAssembly(file);
							}
							else
							if (String.Compare(param, "-dr", true) == 0)
							{
								RalleTec.RegistrationFunctions.RemoveUnusedRegistryCOMEntriesDRASATOR();
								RalleTec.RegistrationFunctions.RegisterAssembly(file);
							}
							else
							if (String.Compare(param, "-u", true) == 0)
							{
								RalleTec.RegistrationFunctions.COMRegistration(file, true);
								RalleTec.RegistrationFunctions.RegistrationVersionInfo(file, true);
								RalleTec.RegistrationFunctions.SetEntryUpdateDeviceCatalog();
							}
							else
							if (String.Compare(param, "-rv", true) == 0)
							{
								RalleTec.RegistrationFunctions.RegistrationVersionInfo(file, false);
							}
							else
							if (String.Compare(param, "-uv", true) == 0)
							{
								RalleTec.RegistrationFunctions.UnregisterVersionInfo(file);
								RalleTec.RegistrationFunctions.SetEntryUpdateDeviceCatalog();
							}

							// This chain starts a new if, so "-rnv", "-unv", "-cleanOldComEntries"
							// and "-deleteFile" are tested even after one of the switches above
							// has matched.
							if (String.Compare(param, "-rnv", true) == 0)
							{
								RalleTec.RegistrationFunctions.COMRegistration(file, false);
								RalleTec.RegistrationFunctions.SetEntryUpdateDeviceCatalog();
							}
							else
							if (String.Compare(param, "-unv", true) == 0)
							{
								RalleTec.RegistrationFunctions.COMRegistration(file, true);
								RalleTec.RegistrationFunctions.SetEntryUpdateDeviceCatalog();
							}
							else
							if (String.Compare(param, "-cleanOldComEntries", true) == 0)
							{
								RalleTec.RegistrationFunctions.RemoveOldDRASATORComRegistrationEntries(file);
							}
							else
							if (String.Compare(param, "-deleteFile", true) == 0)
							{
								string curDir = Path.GetDirectoryName( 
									Assembly.GetExecutingAssembly().Location ); 

								// The file name is resolved against the folder of this executable,
								// not the current directory.
								string deleteFile = curDir + "\\" + args[1];

								if( File.Exists( deleteFile ) )
								{
									File.Delete( deleteFile );
								}
							}
							break;
					// Any other argument count does nothing and exits silently.
					default:
							break;
				}
			}
			catch(System.Exception ex)
			{
				// Exceptions not handled further down are reported as their message only, on the
				// console.
				RalleTec.RegistrationFunctions.ShowMessage(ex.Message);
			}

		} // Main
	} // class
} // namespace
