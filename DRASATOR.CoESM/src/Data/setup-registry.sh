#!/bin/sh
# What the DTM's installer writes: its install path (the folder of DRASATOR.CoESM.dll, which holds
# Data/) and its device id in HKLM\Software\DRASATOR\FDT, through Mono's registry (csharp is Mono's
# C# shell). Run it after the build, then `ComReg.exe -rv DRASATOR.CoESM.dll`.
dir=$(cd "$(dirname "$0")/.." && pwd)
csharp -e "var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"Software\\DRASATOR\\FDT\");
k.SetValue(\"InstallPathCalioESMDTM\", \"$dir\");
var m = k.CreateSubKey(\"DEVICE_MAPPING\"); m.SetValue(\"0x50001\", \"CalioESM\"); m.Close(); k.Close();"
