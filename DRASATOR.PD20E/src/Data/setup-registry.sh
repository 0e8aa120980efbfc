#!/bin/sh
# What the DTM's installer writes: its install path (the folder of DRASATOR.PD20E.dll, which holds
# Data/) and its device id in HKLM\Software\DRASATOR\FDT, through Mono's registry (csharp is Mono's
# C# shell), and the folder of the user settings, %APPDATA%\DRASATOR\Servicetool. Run it after the
# build, then `ComReg.exe -rv DRASATOR.PD20E.dll`.
dir=$(cd "$(dirname "$0")/.." && pwd)
csharp -e "var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"Software\\DRASATOR\\FDT\");
k.SetValue(\"InstallPathPD20EDTM\", \"$dir\");
var m = k.CreateSubKey(\"DEVICE_MAPPING\"); m.SetValue(\"0x20004\", \"PD20E\"); m.Close(); k.Close();
System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), \"DRASATOR\", \"Servicetool\"));"
