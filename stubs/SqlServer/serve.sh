# A stand-in for SQL Server (see Program.cs): sourced by test.sh and start.sh from the project root
# as `. stubs/SqlServer/serve.sh NAME=folder ...`. It builds the stand-in, starts it with those
# instances, waits until it listens, and stops it when the sourcing script exits. SqlClient's
# Integrated Security gets its NTLM token from GSSAPI (Debian's gss-ntlmssp) with the user file here.
export NTLM_USER_FILE="$PWD/stubs/SqlServer/ntlm-user"
dotnet build stubs/SqlServer -nologo -v quiet
standin_log=$(mktemp)
dotnet stubs/SqlServer/bin/Debug/net10.0/SqlServerStandIn.dll "$@" > "$standin_log" 2>&1 &
standin_pid=$!
trap 'kill $standin_pid 2>/dev/null; rm -f "$standin_log"' EXIT
for _ in $(seq 1 100); do
    grep -q '^listening' "$standin_log" && break
    kill -0 $standin_pid 2>/dev/null || { cat "$standin_log"; echo "the SQL Server stand-in did not start" >&2; exit 1; }
    sleep 0.3
done
grep -q '^listening' "$standin_log" || { echo "the SQL Server stand-in did not start listening" >&2; exit 1; }
