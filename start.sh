#!/usr/bin/env bash
# Builds ExtendedPhone and starts it under Mono on the current display. The first start makes
# run/: a copy of the registry defaults (run/registry) and the handset's folder (run/handset).
set -e
cd "$(dirname "$0")"
dotnet build src/ExtendedPhone.csproj -c Release -nologo -v quiet
mkdir -p run/handset run/registry
cp -rn src/registry/. run/registry/
export MONO_REGISTRY_PATH="$PWD/run/registry" HANDSET_DIR="$PWD/run/handset"
exec mono src/bin/Release/net48/ExtendedPhone.exe
