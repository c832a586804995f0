#!/usr/bin/env bash
# Builds the module and serves the example site on http://127.0.0.1:8090/ with the web server stand-in,
# and starts the Wistia stand-in on http://127.0.0.1:8091/ (the example portal's Wistia address).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build LanraVexGallery.csproj -v q -nologo
dotnet build stubs/WebHost/WebHost.csproj -v q -nologo
dotnet build stubs/Wistia/Wistia.csproj -v q -nologo
mono stubs/Wistia/bin/Debug/net48/WistiaStandIn.exe 8091 stubs/Wistia/uploads &
trap 'kill $!' EXIT
mono src/App/bin/WebHost.exe src/App 8090
