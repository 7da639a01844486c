#!/usr/bin/env bash
# Builds the app, the stand-ins and the tests, starts the stations' server stand-in, points the
# app at it (http_proxy, https_proxy, SSL_CERT_FILE) and runs the tests.
set -euo pipefail
cd "$(dirname "$0")"
# The tests read dates and times as the invariant culture writes them.
export LC_ALL=C.UTF-8
dotnet build PELRINIA.sln -nologo -v q
source ./server.sh
out=$(mktemp)
status=0
dotnet test tests/PELRINIA.Tests/PELRINIA.Tests.csproj --no-build -nologo "$@" | tee "$out" || status=$?
sed -n 's/.*Failed: *\([0-9]*\), Passed: *\([0-9]*\).*/\2 passed, \1 failed/p' "$out" | tail -n 1
rm -f "$out"
exit $status
