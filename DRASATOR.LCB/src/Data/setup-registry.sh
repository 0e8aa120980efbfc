#!/bin/sh
# What the DTM's installer writes: its install path (the folder of DRASATOR.LCB.dll, which holds
# Data/) in HKLM\Software\DRASATOR\FDT, through Mono's registry (csharp is Mono's C# shell).
# Run it after the build, then `ComReg.exe -rv DRASATOR.LCB.dll`.
dir=$(cd "$(dirname "$0")/.." && pwd)
csharp -e "var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"Software\\DRASATOR\\FDT\");
k.SetValue(\"InstallPathLevelControlBasic2DTM\", \"$dir\"); k.Close();"
