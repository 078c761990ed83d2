#!/usr/bin/env bash
# Builds the program and starts it under Mono.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build src -nologo -v quiet
mono src/bin/Debug/net48/RmConfigModeReadinessHelper.exe
