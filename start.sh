#!/usr/bin/env bash
# Builds the app, starts the stations' server stand-in and runs the app in the launcher, which
# reads one command a line from standard input (pass --offline to start the device offline).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build stubs/Android/Launcher/Launcher.csproj -nologo -v q >&2
dotnet build stubs/Server/Server.csproj -nologo -v q >&2
source ./server.sh
dotnet stubs/Android/Launcher/bin/Debug/net10.0/Launcher.dll "$@"
