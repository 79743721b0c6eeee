#!/usr/bin/env bash
# Builds the program if needed and starts it under Mono with the sample machine from stubs/.
# Each variable below is set only where the caller has not set it, so another machine's data can be given.
set -e
cd "$(dirname "$0")"
exe=src/bin/Debug/net48/SystemInventory.exe
if [ ! -f "$exe" ] || [ -n "$(find src stubs -name '*.cs' -newer "$exe")" ]; then
  dotnet build src/SystemInventory.csproj -nologo -v q
fi
run=$(mktemp -d)
if [ -z "${MONO_REGISTRY_PATH:-}" ]; then
  cp -r stubs/sample/registry "$run/registry"
  export MONO_REGISTRY_PATH="$run/registry"
fi
export WMI_DATA="${WMI_DATA:-$PWD/stubs/sample/wmi.txt}"
export MONO_EVENTLOG_TYPE="${MONO_EVENTLOG_TYPE:-local:$run/eventlog}"
export windir="${windir:-C:\\Windows}"
export MONO_IOMAP="${MONO_IOMAP:-all}"
exec mono "$exe"
