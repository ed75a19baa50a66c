#!/usr/bin/env bash
# Builds every part into bin/ and runs all tests under Mono (windows under Xvfb).
set -euo pipefail
cd "$(dirname "$0")"
dotnet build FreeLanguageTranslator.slnx -nologo -v q
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net472/xunit.console.exe"
# the tests keep the program's user data and Mono's registry in a home of their own
rm -rf bin/tests/home
mkdir -p bin/tests/home
export HOME="$PWD/bin/tests/home" MONO_REGISTRY_PATH="$PWD/bin/tests/home/registry"
set +e
MONO_IOMAP=all timeout 1200 xvfb-run -a mono "$runner" bin/tests/tests.dll -noshadow -appdomains denied -parallel none | tee bin/tests/result.txt
rc=${PIPESTATUS[0]}
set -e
# the plain closing line: N passed, N failed
awk '/Total: [0-9]+/ { gsub(",", ""); for (i = 1; i <= NF; i++) { if ($i == "Total:") t = $(i+1); if ($i == "Failed:") f = $(i+1); if ($i == "Errors:") e = $(i+1) } }
     END { printf "%d passed, %d failed\n", t - f - e, f + e }' bin/tests/result.txt
exit $rc
