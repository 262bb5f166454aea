#!/usr/bin/env bash
# Builds and starts the stand-ins of the printer and of Windows (see README):
#   source stubs/standins.sh; standins_start WORKDIR   ...   standins_stop
# WORKDIR is the program's working folder, where the serial port COM1 (a pty) appears.
STUBS="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
export TP_PRINTER_PORT="${TP_PRINTER_PORT:-9100}"
export TP_PRINTER_OUT="${TP_PRINTER_OUT:-$STUBS/out/printer.out}"
export TP_SOUND_LOG="${TP_SOUND_LOG:-$STUBS/out/sounds.log}"
STANDIN_PIDS=()

standins_build() {
  mkdir -p "$STUBS/out/dll"
  gcc -O2 -o "$STUBS/out/printer" "$STUBS/printer/printer.c"
  gcc -O2 -shared -fPIC -o "$STUBS/out/winapi.so" "$STUBS/winapi/winapi.c"
  gcc -O2 -shared -fPIC -o "$STUBS/out/ioctl_shim.so" "$STUBS/winapi/ioctl_shim.c" -ldl
  for dll in winspool.drv hid.dll setupapi.dll kernel32.dll winmm.DLL; do
    ln -sf ../winapi.so "$STUBS/out/dll/$dll"
  done
}

standins_start() {
  local workdir="${1:-.}"
  standins_build
  "$STUBS/out/printer" "$TP_PRINTER_PORT" "$TP_PRINTER_OUT" & STANDIN_PIDS+=($!)
  for i in $(seq 50); do (echo > /dev/tcp/127.0.0.1/"$TP_PRINTER_PORT") 2>/dev/null && break; sleep 0.1; done
  socat pty,raw,echo=0,link="$workdir/COM1" tcp:127.0.0.1:"$TP_PRINTER_PORT" & STANDIN_PIDS+=($!)
  # CUPS is the printer driver list that Mono's print dialog reads: raw queues to the stand-in.
  lpstat -r | grep -q "is running" || cupsd
  for i in $(seq 50); do lpstat -r | grep -q "is running" && break; sleep 0.1; done
  lpadmin -p BocaFGL -E -v "socket://127.0.0.1:$TP_PRINTER_PORT"
  lpadmin -p ThermalZPL -E -v "socket://127.0.0.1:$TP_PRINTER_PORT"
  export LD_LIBRARY_PATH="$STUBS/out/dll${LD_LIBRARY_PATH:+:$LD_LIBRARY_PATH}"
  # Mono's own config maps kernel32.dll to its runtime, where the file calls are looked up among
  # the loaded libraries: the stand-in is preloaded for them.
  export LD_PRELOAD="$STUBS/out/ioctl_shim.so $STUBS/out/winapi.so"
}

# The SQL Server stand-in (stubs/SqlServer) on 127.0.0.1,PORT with a new SQLite file DB.
sqlserver_start() {
  local port="$1" db="$2"
  rm -f "$db" "$db-wal" "$db-shm"
  dotnet "$STUBS/SqlServer/bin/Debug/net10.0/SqlServer.dll" "$port" "$db" & STANDIN_PIDS+=($!)
  for i in $(seq 100); do (echo > /dev/tcp/127.0.0.1/"$port") 2>/dev/null && break; sleep 0.1; done
}

standins_stop() {
  [ ${#STANDIN_PIDS[@]} -gt 0 ] && kill "${STANDIN_PIDS[@]}" 2>/dev/null
  STANDIN_PIDS=()
}
