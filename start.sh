#!/usr/bin/env bash
# Builds the module and serves the example site on http://127.0.0.1:8090/ with the web server stand-in.
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build LanraVexGallery.csproj -v q -nologo
dotnet build stubs/WebHost/WebHost.csproj -v q -nologo
exec mono src/App/bin/WebHost.exe src/App 8090
