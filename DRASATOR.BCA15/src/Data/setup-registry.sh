#!/bin/sh
# What the DTM's installer writes: its install path (the folder of DRASATOR.BCA15.dll, which holds
# Data/) and its device id in HKLM\Software\DRASATOR\FDT, through Mono's registry (csharp is Mono's
# C# shell). Run it after the build, then `ComReg.exe -rv DRASATOR.BCA15.dll`.
dir=$(cd "$(dirname "$0")/.." && pwd)
csharp -e "var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"Software\\DRASATOR\\FDT\");
k.SetValue(\"InstallPathBoosterControlAdvanced15DTM\", \"$dir\");
var m = k.CreateSubKey(\"DEVICE_MAPPING\"); m.SetValue(\"0x10012\", \"BoosterControlAdvanced15\"); m.Close(); k.Close();"
