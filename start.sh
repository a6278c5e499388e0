#!/usr/bin/env bash
# Builds the program and starts it.
set -e
cd "$(dirname "$0")"
dotnet build src/Soltanor.com.csproj -v q -nologo
exec mono src/bin/Debug/net48/Soltanor.com.exe
