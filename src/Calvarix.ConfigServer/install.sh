#!/bin/sh
# Does what an installer of the config server does on this machine: puts the schema where
# ConfigStore.SchemaLocation points under Mono and, given a path, writes it as the master store
# location (HKLM SOFTWARE\CALVARIX\ConfigurationServer, MasterStore) through Mono's registry,
# which MONO_REGISTRY_PATH may move. Usage: install.sh [master-store-path]
set -e
here=$(cd "$(dirname "$0")" && pwd)
schemaDir="/usr/share/CALVARIX Foundation/CALVARIX"
mkdir -p "$schemaDir"
cp "$here/CalvarixConfigurationStore_1-6.xsd" "$schemaDir/"
[ -n "$1" ] || exit 0
mkdir -p "$(dirname "$1")"
tmp=$(mktemp -d)
trap 'rm -rf "$tmp"' EXIT
cat > "$tmp/SetMasterStore.cs" <<'CS'
class SetMasterStore
{
    static void Main(string[] args)
    {
        Microsoft.Win32.Registry.SetValue(@"HKEY_LOCAL_MACHINE\SOFTWARE\CALVARIX\ConfigurationServer", "MasterStore", args[0]);
    }
}
CS
mcs -nologo -out:"$tmp/SetMasterStore.exe" "$tmp/SetMasterStore.cs"
mono "$tmp/SetMasterStore.exe" "$1"
