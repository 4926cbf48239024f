#!/usr/bin/env bash
# Builds the program, the stand-in server and the tests, then runs the tests under Xvfb with the
# stand-in answering, over loopback, every address the program calls.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
cd "$root"
dotnet build src/PddCaiji.csproj -nologo -v q
dotnet build stubs/StandIn/StandIn.csproj -nologo -v q
dotnet build tests/PddCaiji.Tests.csproj -nologo -v q
out=tests/bin/Debug/net48
standin=stubs/StandIn/bin/Debug/net48/StandIn.exe
tmp=$(mktemp -d)
cp -r stubs/www "$tmp/www"
port=${STANDIN_PORT:-18090}
secret=$(sed -n 's/.*client_secret = "\(.*\)";/\1/p' src/Fm_Caiji.Types.cs)
mono "$standin" "$port" "$secret" "$tmp/www" > "$tmp/standin.log" 2>&1 &
pid=$!
trap 'kill $pid; rm -rf "$tmp"' EXIT
mono "$standin" --browser "$root/stubs/browser"
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done
export http_proxy=http://127.0.0.1:$port MONO_IOMAP=all PATH="$root/stubs:$PATH" STUBS_LOG="$tmp/hosts.log" STANDIN_WWW="$tmp/www"
cd "$out"
status=0
xvfb-run -a mono xunit.console.exe PddCaiji.Tests.dll -noappdomain -parallel none "$@" | tee "$tmp/tests.log" || status=$?
sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$tmp/tests.log" |
    while read -r total errors failed skipped; do
        echo "$((total - errors - failed - skipped)) passed, $((errors + failed)) failed, $skipped skipped"
    done
exit $status
