#!/usr/bin/env bash
# Builds the program and starts it under Mono, with the SQL Server stand-in serving the sample
# RMServer database as MOTORMSVR2 (and PRITATRORMSERVER without one); the stand-in stops with it.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build src -nologo -v quiet
. stubs/SqlServer/serve.sh MOTORMSVR2=stubs/SqlServer/MOTORMSVR2 PRITATRORMSERVER
mono src/bin/Debug/net48/RmConfigModeReadinessHelper.exe
