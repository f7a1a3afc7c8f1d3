#!/bin/bash
# The start command: the program under Mono, talking to the receiver stand-in.
#
# Builds what is out of date (src/Manager.csproj, stubs/Receiver/Receiver.csproj with the
# serial-lines shim), then runs, in the current directory (config.xml, DeviceConfiguration.dcf and
# log.xml are read from and written to it):
#   LD_PRELOAD=libserialshim.so MONO_IOMAP=all PATH=stubs:$PATH mono Receiver.exe --run Manager.exe
# Receiver.exe links a pseudo-terminal as /dev/ttyUSB434 (root needed; RE434_PORT=<path> for
# another link), answers on it as the receiver, and runs the program's Main with the DataReceived
# pump on its serial port. The stand-in's typed commands (press, store, list) go on this terminal.
# The program needs a display: DISPLAY must be set (under no display, use xvfb-run -a stubs/run.sh).
set -e

repo="$(cd "$(dirname "$0")/.." && pwd)"
port="${RE434_PORT:-/dev/ttyUSB434}"
manager="$repo/src/bin/Debug/net48/Manager.exe"
receiver_dir="$repo/stubs/Receiver/bin/Debug/net48"
receiver="$receiver_dir/Receiver.exe"
shim="$receiver_dir/libserialshim.so"

# True when $1 is missing or older than a file under the other arguments (bin and obj aside).
out_of_date()
{
    local output="$1"
    shift
    [ ! -e "$output" ] || [ -n "$(find "$@" -type f -newer "$output" -not -path '*/bin/*' -not -path '*/obj/*' -print -quit)" ]
}

if out_of_date "$manager" "$repo/src" "$repo/stubs/CarlosAg.ExcelXmlWriter"; then
    dotnet build "$repo/src/Manager.csproj" >&2
fi
if out_of_date "$receiver" "$repo/stubs/Receiver" || out_of_date "$shim" "$repo/stubs/serial_lines_shim.c"; then
    dotnet build "$repo/stubs/Receiver/Receiver.csproj" >&2
fi

if [ -z "$DISPLAY" ]; then
    echo "DISPLAY is not set; the program needs one (e.g. xvfb-run -a $0)." >&2
fi
if ! grep -qs "<ComPort>$port</ComPort>" config.xml; then
    echo "In the program pick $port in Plik -> Preferencje (admin mode first, PIN \"Admin\")."
fi

export LD_PRELOAD="$shim${LD_PRELOAD:+:$LD_PRELOAD}"
export MONO_IOMAP=all
export PATH="$repo/stubs:$PATH"
exec mono "$receiver" --run "$manager" --port "$port"
