#!/bin/sh
# What the comm DTM's installer writes: its install path (the folder of DRASATOR.CommDTM.dll, which
# holds Data/; with a trailing separator, as the transport handlers' assembly path is InstallPath +
# assembly) in HKLM\Software\DRASATOR\FDT, through Mono's registry (csharp is Mono's C# shell).
dir=$(cd "$(dirname "$0")/.." && pwd)
csharp -e "var k = Microsoft.Win32.Registry.LocalMachine.CreateSubKey(@\"Software\\DRASATOR\\FDT\");
k.SetValue(\"InstallPathCommDTM\", \"$dir/\"); k.Close();"
