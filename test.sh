#!/usr/bin/env bash
# Installs what is missing (Debian), builds the program and its tests, and runs the tests under Mono.
set -euo pipefail
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v xvfb-run >/dev/null; then
  apt-get update -qq
  DEBIAN_FRONTEND=noninteractive apt-get install -y -qq mono-complete xvfb >/dev/null
fi
dotnet build tests/CALLEMEX.Tests.csproj -c Release -nologo -v q
runner=$(find ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48 -name xunit.console.exe | head -n 1)
log=$(mktemp)
set +e
xvfb-run -a mono "$runner" tests/bin/Release/net48/CALLEMEX.Tests.dll -noshadow | tee "$log"
rc=${PIPESTATUS[0]}
set -e
summary=$(grep -E 'Total: [0-9]+' "$log" | tail -n 1)
total=$(sed -E 's/.*Total: ([0-9]+).*/\1/' <<<"$summary"); failed=$(sed -E 's/.*Failed: ([0-9]+).*/\1/' <<<"$summary")
errors=$(sed -E 's/.*Errors: ([0-9]+).*/\1/' <<<"$summary"); skipped=$(sed -E 's/.*Skipped: ([0-9]+).*/\1/' <<<"$summary")
echo "$((total - failed - skipped)) passed, $((failed + errors)) failed, $skipped skipped"
[ "$rc" -eq 0 ] && [ "${total:-0}" -gt 0 ]
