#!/bin/bash
# Builds every project of the solution, then runs the tests under mono.
set -o pipefail
cd "$(dirname "$0")"
dotnet build OpenWeb.sln -nologo -v q || exit 1
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net452/xunit.console.exe"
mono "$runner" tests/bin/Debug/net48/OpenWeb.Tests.exe -parallel none -noshadow | tee /tmp/openweb-tests.log
rc=$?
awk '/Total:/ { gsub(",", ""); for (i = 1; i <= NF; i++) { if ($i == "Total:") t = $(i+1); if ($i == "Failed:") f = $(i+1); if ($i == "Errors:") e = $(i+1) } }
     END { printf "Tests: %d passed, %d failed\n", t - f - e, f + e }' /tmp/openweb-tests.log
exit $rc
