#!/bin/bash
# Builds every part and runs every test project under Mono (with Xvfb for the tests that make windows).
# Each test runs under the runner its build copied beside it (tests/Directory.Build.props), so that
# Application.StartupPath is the test's bin folder, the program's folder with its DLL/EditDll.dat and Config.xml.
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
dotnet build Rebar.sln -nologo -v q
for t in tests/*/*.csproj examples/*/*.csproj; do dotnet build "$t" -nologo -v q; done
# libgdiplus 6.1 can free a font twice when the GC's finalizer thread deletes a font while a test does
# (a native abort in GdipDeleteFont, after which Mono's crash dumper may hang): each project runs under a
# time limit, and one whose runner was killed by a signal or the limit is run once more. A failed test is never rerun.
run() { xvfb-run -a timeout -k 10 900 mono "bin/$1/xunit.console.exe" "bin/$1/$1.dll" -noshadow -parallel none; }
rc=0
for t in tests/*/*.csproj; do
  n=$(basename "$t" .csproj)
  s=0; run "$n" || s=$?
  if [ $s -ge 124 ]; then echo "$n: runner ended by signal or time limit ($s), running it again"; s=0; run "$n" || s=$?; fi
  [ $s -eq 0 ] || rc=1
done
exit $rc
