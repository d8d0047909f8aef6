#!/bin/sh
# PSP Video Converter on Linux. "./pspvc.sh [switches]" builds it into bin/ and starts it; "./pspvc.sh test" builds
# and runs the tests. Both run under Mono and Xvfb, with Windows path mapping and bin/ (CMD, Shutdown) first on the PATH.
set -e
cd "$(dirname "$0")"
export PATH="$PWD/bin:$PATH" MONO_IOMAP=all
if [ "$1" = test ]; then
	dotnet build tests/PSPVC.Tests.csproj -nologo -v q
	exec xvfb-run -a -s "-screen 0 1280x1024x24" mono bin/PSPVC.Tests.exe
fi
dotnet build PSPVC.csproj -nologo -v q >/dev/null
exec xvfb-run -a -s "-screen 0 1280x1024x24" mono bin/PSPVC.exe "$@"
