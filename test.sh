#!/bin/bash
# Builds every part and runs every test project under Mono (with Xvfb for the tests that make windows).
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Rebar.sln -nologo -v q
for t in tests/*/*.csproj examples/*/*.csproj; do dotnet build "$t" -nologo -v q; done
runner=$(ls ~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe)
rc=0
for t in tests/*/*.csproj; do
  n=$(basename "$t" .csproj)
  xvfb-run -a mono "$runner" "bin/$n/$n.dll" -noshadow -parallel none || rc=1
done
exit $rc
