#!/usr/bin/env bash
# README's test command: builds the tests and runs them under Mono and Xvfb, each run on a fresh
# registry (LocalMachine and CurrentUser) and a fresh local event log store.
set -e
cd "$(dirname "$0")"
dotnet build SystemInventory.Tests.csproj -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
tmp=$(mktemp -d)
mkdir -p "$tmp/registry" "$tmp/home"
MONO_REGISTRY_PATH="$tmp/registry" HOME="$tmp/home" MONO_EVENTLOG_TYPE="local:$tmp/eventlog" \
  xvfb-run -a mono "$runner" bin/Debug/net48/SystemInventory.Tests.dll
