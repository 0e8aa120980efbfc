#!/bin/sh
# What the DTM's installer writes: its install path (the folder of DRASATOR.BCA.dll, which holds
# Data/) in HKLM\Software\DRASATOR\FDT, through Mono's registry (csharp is Mono's C# shell), and
# the folder of the user settings, %APPDATA%\DRASATOR\Servicetool.
# Run it after the build, then `ComReg.exe -rv DRASATOR.BCA.dll`.
dir=$(cd "$(dirname "$0")/.." && pwd)
csharp -e "var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"Software\\DRASATOR\\FDT\");
k.SetValue(\"InstallPathBoosterControlAdvancedDTM\", \"$dir\"); k.Close();
System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), \"DRASATOR\", \"Servicetool\"));"
