#!/bin/bash
# Stand-in for the serial hardware and the HC32 chip: links a pseudo-terminal pair with socat,
# serves the chip end with the simulated chip (ChipStandIn.exe) and, unless --device-only is
# given, runs GARLATIX on the other end with the ttyshim.so modem-line shim preloaded.
#   bash stubs/start.sh [--device-only] [program args...]
# Environment: GARLATIX_PORT (default /dev/ttyUSB0), CHIP_OPTIONS (e.g. "--protected --part HC32L196PCTA").
set -u
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
PORT="${GARLATIX_PORT:-/dev/ttyUSB0}"
SHIM="$ROOT/stubs/bin/ttyshim.so"
CHIP_EXE="$ROOT/stubs/bin/Debug/net48/ChipStandIn.exe"
PROGRAM="$ROOT/src/bin/Debug/net48/GARLATIX.exe"
DEVICE_ONLY=0
if [ "${1:-}" = "--device-only" ]; then DEVICE_ONLY=1; shift; fi

if [ ! -f "$CHIP_EXE" ]; then
    echo "start.sh: $CHIP_EXE is missing; build it first: cd stubs && dotnet build ChipStandIn.csproj" >&2
    exit 1
fi
if [ "$DEVICE_ONLY" = 0 ] && [ ! -f "$PROGRAM" ]; then
    echo "start.sh: $PROGRAM is missing; build GARLATIX first (or use --device-only)" >&2
    exit 1
fi
if [ -e "$PORT" ] && [ ! -L "$PORT" ]; then
    echo "start.sh: $PORT exists and is not a link; set GARLATIX_PORT to a free name" >&2
    exit 1
fi
if [ ! -f "$SHIM" ]; then
    mkdir -p "$ROOT/stubs/bin"
    gcc -shared -fPIC -o "$SHIM" "$ROOT/stubs/ttyshim.c" -ldl || { echo "start.sh: building $SHIM failed" >&2; exit 1; }
fi

WORK="$(mktemp -d)"
CHIP_END="$WORK/chip"
SOCAT_PID=""
CHIP_PID=""
cleanup() {
    [ -n "$CHIP_PID" ] && kill "$CHIP_PID" 2>/dev/null
    [ -n "$SOCAT_PID" ] && kill "$SOCAT_PID" 2>/dev/null
    [ -n "$CHIP_PID" ] && wait "$CHIP_PID" 2>/dev/null
    [ -n "$SOCAT_PID" ] && wait "$SOCAT_PID" 2>/dev/null
    rm -rf "$WORK"
}
trap cleanup EXIT
trap 'exit 130' INT
trap 'exit 143' TERM

socat "pty,raw,echo=0,link=$PORT" "pty,raw,echo=0,link=$CHIP_END" &
SOCAT_PID=$!
for i in $(seq 50); do
    [ -e "$PORT" ] && [ -e "$CHIP_END" ] && break
    sleep 0.1
done
if [ ! -e "$PORT" ] || [ ! -e "$CHIP_END" ]; then
    echo "start.sh: socat did not create $PORT and $CHIP_END" >&2
    exit 1
fi

# CHIP_OPTIONS is split into words on purpose.
mono "$CHIP_EXE" ${CHIP_OPTIONS:-} "$CHIP_END" &
CHIP_PID=$!
echo "Stand-in chip on $PORT: choose $PORT in GARLATIX"

if [ "$DEVICE_ONLY" = 1 ]; then
    wait "$CHIP_PID"
    exit $?
fi
LD_PRELOAD="$SHIM" mono "$PROGRAM" "$@"
exit $?
