#!/usr/bin/env bash
# Builds the program and its tests, then runs every test with xunit's console runner under Mono,
# with the SQL Server stand-in serving the test data. The main window's test needs a display:
# where there is none, the runner starts under xvfb-run.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build RmConfigModeReadinessHelper.Tests -nologo -v quiet
. stubs/SqlServer/serve.sh MOTORMSVR2=RmConfigModeReadinessHelper.Tests/TestData PRITATRORMSERVER
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
display=()
[ -n "${DISPLAY:-}" ] || display=(xvfb-run -a)
cd RmConfigModeReadinessHelper.Tests/bin/Debug/net48
status=0
"${display[@]}" mono "$runner" RmConfigModeReadinessHelper.Tests.dll -noshadow -noappdomain -parallel none | tee xunit.log || status=$?
# xunit's summary as a plain "N passed, N failed" line
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' xunit.log |
    tail -n 1 | { read -r total errors failed skipped && echo "tests: $((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"; }
exit $status
