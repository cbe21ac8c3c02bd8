#!/usr/bin/env bash
# Builds the whole solution and runs every test project under Mono with xunit's console runner.
set -euo pipefail
cd "$(dirname "$0")"

# The card reader stand-in: winscard.dll and the CRT-288 vendor library, as Mono loads them.
mkdir -p stubs/smartcard/bin
gcc -shared -fPIC -O2 -o stubs/smartcard/bin/libwinscard.so stubs/smartcard/smartcard.c
cp stubs/smartcard/bin/libwinscard.so stubs/smartcard/bin/libCRT_288.so
export LD_LIBRARY_PATH="$PWD/stubs/smartcard/bin${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"

dotnet build WinTerminal.sln -nologo -v quiet

runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
passed=0
failed=0
for dll in tests/*/bin/Debug/net48/*.Tests.dll; do
    log=$(mktemp)
    status=0
    mono "$runner" "$dll" -noappdomain 2>&1 | tee "$log" || status=$?
    total=$(sed -n 's/.*Total: \([0-9]*\), Errors: \([0-9]*\), Failed: \([0-9]*\), Skipped: \([0-9]*\).*/\1 \2 \3 \4/p' "$log" | tail -n 1)
    rm -f "$log"
    read -r all errors fail skip <<< "${total:-0 1 0 0}"
    passed=$((passed + all - errors - fail - skip))
    failed=$((failed + errors + fail))
    if [ "$status" -ne 0 ] && [ $((errors + fail)) -eq 0 ]; then failed=$((failed + 1)); fi
done
echo "$passed passed, $failed failed"
[ "$failed" -eq 0 ]
