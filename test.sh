#!/usr/bin/env bash
# Builds the library and its tests, then runs every test under Mono with Xvfb.
set -eu
cd "$(dirname "$0")"
dotnet build tests/Tests.csproj -nologo -v q
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
xvfb-run -a mono "$runner" tests/bin/Debug/net48/Tests.dll -noappdomain
