#!/usr/bin/env bash
# Builds the program, the stand-in chip and the tests, then runs every test under Mono in a
# virtual X display, with the pty shim preloaded so that SerialPort opens the stand-in's pty.
set -euo pipefail
cd "$(dirname "$0")/.."
dotnet build GARLATIX.sln
mkdir -p stubs/bin
gcc -shared -fPIC -o stubs/bin/ttyshim.so stubs/ttyshim.c -ldl
runner="${NUGET_PACKAGES:-$HOME/.nuget/packages}/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe"
xvfb-run -a env LD_PRELOAD="$PWD/stubs/bin/ttyshim.so" mono "$runner" tests/GARLATIX.Tests/bin/Debug/net48/GARLATIX.Tests.dll "$@"
