#!/bin/bash
# Builds the program, the stand-ins and the tests, then runs every test; under Xvfb when DISPLAY
# is unset.
set -e
cd "$(dirname "$0")/.."
if [ -z "$DISPLAY" ]; then
    exec xvfb-run -a -s "-screen 0 1280x1024x24" bash "$0" "$@"
fi
export MONO_IOMAP=all
# The receiver tests open the stand-in's pseudo-terminal with SerialPort: the shim must be loaded.
dotnet build stubs/Receiver/Receiver.csproj
export LD_PRELOAD="$PWD/stubs/Receiver/bin/Debug/net48/libserialshim.so"
dotnet test tests/Manager.Tests "$@"
