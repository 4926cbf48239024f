#!/usr/bin/env bash
# Start command. Stands in for the vendor's launcher (its sign-in program, not rebuilt): starts the
# built program with the arguments of an unpaid trial user, and points every address the program
# calls at the stand-in server on 127.0.0.1 (http_proxy). Builds nothing: run the README build first.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
port=${STANDIN_PORT:-18080}
standin=$root/stubs/StandIn/bin/Debug/net48/StandIn.exe
secret=$(sed -n 's/.*client_secret = "\(.*\)";/\1/p' "$root/src/Fm_Caiji.Types.cs")
if ! (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; then
    mono "$standin" "$port" "$secret" >> "$root/stubs/standin.log" 2>&1 &
    sleep 2
fi
mono "$standin" --browser "$root/stubs/browser"
export http_proxy=http://127.0.0.1:$port MONO_IOMAP=all PATH="$root/stubs:$PATH"
now=$(date +%s)
# [0] word, [1] software id, [2] tier ("0" only for the paid edition), [3] trial, [4] user token,
# [5] expiry and [6] server time in epoch seconds, [7] "0"
args=(launcher 27 1 1 "trial-$(hostname)" $((now + 30 * 86400)) "$now" 0)
run=()
[ -z "$DISPLAY" ] && run=(xvfb-run -a -s "-screen 0 1600x900x24")
cd "$root/src/bin/Debug/net48"
exec "${run[@]}" mono PddCaiji.exe "${args[@]}"
