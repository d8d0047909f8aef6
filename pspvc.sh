#!/bin/sh
# Starts PSP Video Converter on Linux: builds it into bin/, puts the Managed DirectX stand-in where the
# program's DirectX check looks (<windir>\Microsoft.NET\..., and windir is empty under Mono), then runs it
# under Mono and Xvfb with Windows path mapping and bin/ (CMD, Shutdown) first on the PATH.
set -e
cd "$(dirname "$0")"
dotnet build PSPVC.csproj -nologo -v q >/dev/null
dx="/Microsoft.NET/DirectX for Managed Code/1.0.2902.0"
mkdir -p "$dx" && cp bin/Microsoft.DirectX.AudioVideoPlayback.dll "$dx/"
PATH="$PWD/bin:$PATH" MONO_IOMAP=all exec xvfb-run -a -s "-screen 0 1280x1024x24" mono bin/PSPVC.exe "$@"
