#!/bin/sh
# Runs the Visa example against the stand-ins: builds it (which deploys the loopback VISA stand-in
# into bin/Debug/net10.0/VisaVendorAssemblies) and the conflict manager stand-in next to it,
# installs the loopback implementation in a fresh conflict table, names its resources, and runs it.
set -e
here=$(cd "$(dirname "$0")" && pwd)
out=$here/bin/Debug/net10.0
dotnet build "$here/VisaExample.csproj" -c Debug --nologo -v quiet
sh "$here/../../stubs/visaConfMgr/build.sh" "$out"
export CalvarixVisaVendorAssembliesPath="$out/VisaVendorAssemblies"
export CALVARIX_VISACM_TABLE="$out/conflicts.txt"
export LoopbackVisaResources='GPIB0::5::INSTR;TCPIP0::localhost::5025::SOCKET'
# api 0 (.NET), vendor id 0x4C42 (its vendor folder), GUID, enabled, location, friendly name
printf 'installed\t0\t0x4C42\t6d1c9a3e-5b7f-4e2a-9c81-0f4b2d6e8a17\t1\tLoopbackVisa.LoopbackResourceManager, LoopbackVisa\tLoopback VISA\n' >"$CALVARIX_VISACM_TABLE"
dotnet "$out/VisaExample.dll"
