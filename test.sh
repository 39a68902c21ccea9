#!/bin/bash
# Builds every part and runs every test project under Mono (with Xvfb for the tests that make windows).
# Each test runs under the runner its build copied beside it (tests/Directory.Build.props), so that
# Application.StartupPath is the test's bin folder, the program's folder with its DLL/EditDll.dat and Config.xml.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Rebar.sln -nologo -v q
for t in tests/*/*.csproj examples/*/*.csproj; do dotnet build "$t" -nologo -v q; done
rc=0
for t in tests/*/*.csproj; do
  n=$(basename "$t" .csproj)
  xvfb-run -a mono "bin/$n/xunit.console.exe" "bin/$n/$n.dll" -noshadow -parallel none || rc=1
done
exit $rc
