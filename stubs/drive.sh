#!/bin/sh
# Starts/stops the servo drive stand-in (stubs/ServoDrive): socat makes a pty pair, the device end
# is linked to $SERVO_PORT (default /dev/ttyUSB9, where SerialPort.GetPortNames finds it), the
# stand-in answers Modbus RTU on the other end.
# Usage: stubs/drive.sh start|stop|status
# Env: SERVO_PORT (device link), SERVO_RUN (pid/log folder), SERVO_DRIVE_TXT, SERVO_ALLPARA.
set -e
HERE=$(cd "$(dirname "$0")" && pwd)
ROOT=$(dirname "$HERE")
PORT=${SERVO_PORT:-/dev/ttyUSB9}
RUN=${SERVO_RUN:-/tmp/servodrive$(echo "$PORT" | tr '/' '_')}
DRIVE_TXT=${SERVO_DRIVE_TXT:-$HERE/ServoDrive/drive.txt}
ALLPARA=${SERVO_ALLPARA:-$ROOT/data/ParaLib/DS5B-20P4-PTA/3710/AllPara.xml}
DLL=$HERE/ServoDrive/bin/Debug/net10.0/ServoDrive.dll

alive() { [ -f "$1" ] && kill -0 "$(cat "$1")" 2>/dev/null; }

stop() {
    for p in drive socat; do
        if alive "$RUN/$p.pid"; then kill "$(cat "$RUN/$p.pid")"; fi
        rm -f "$RUN/$p.pid"
    done
    rm -f "$RUN/drive.pty"
    [ -L "$PORT" ] && rm -f "$PORT"
    return 0
}

case "$1" in
start)
    if alive "$RUN/drive.pid"; then echo "$PORT"; exit 0; fi
    stop
    mkdir -p "$RUN"
    [ -f "$DLL" ] || dotnet build -nologo -v q "$HERE/ServoDrive/ServoDrive.csproj" >"$RUN/build.log"
    socat pty,raw,echo=0,link="$PORT" pty,raw,echo=0,link="$RUN/drive.pty" </dev/null >/dev/null 2>"$RUN/socat.log" &
    echo $! >"$RUN/socat.pid"
    i=0
    while [ ! -e "$PORT" ] || [ ! -e "$RUN/drive.pty" ]; do
        i=$((i + 1)); [ $i -gt 50 ] && { echo "socat did not start" >&2; stop; exit 1; }
        sleep 0.1
    done
    dotnet "$DLL" "$RUN/drive.pty" "$DRIVE_TXT" "$ALLPARA" </dev/null >"$RUN/drive.log" 2>&1 &
    echo $! >"$RUN/drive.pid"
    i=0
    while ! grep -q "ServoDrive on" "$RUN/drive.log" 2>/dev/null; do
        i=$((i + 1)); alive "$RUN/drive.pid" && [ $i -le 100 ] || { cat "$RUN/drive.log" >&2; stop; exit 1; }
        sleep 0.1
    done
    echo "$PORT"
    ;;
stop)
    stop
    ;;
status)
    if alive "$RUN/drive.pid"; then echo "running on $PORT"; else echo "stopped"; exit 1; fi
    ;;
*)
    echo "usage: $0 start|stop|status" >&2; exit 2
    ;;
esac
