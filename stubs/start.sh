#!/usr/bin/env bash
# Builds the tracker and its stand-ins, starts TrackerServer and Peripherals in the background in
# the run folder (first argument, default run/), runs the tracker there in the foreground (each
# line typed is one press of the button) and stops the stand-ins when it ends.
set -e
root=$(cd "$(dirname "$0")/.." && pwd)
run=${1:-$root/run}
mkdir -p "$run"
cd "$run"
for project in src stubs/TrackerServer stubs/Peripherals; do
  dotnet build "$root/$project" -nologo -v q -clp:NoSummary
done
rm -f COM1 COM2
dotnet "$root/stubs/TrackerServer/bin/Debug/net10.0/TrackerServer.dll" > server.log 2>&1 &
server=$!
dotnet "$root/stubs/Peripherals/bin/Debug/net10.0/Peripherals.dll" > peripherals.log 2>&1 &
peripherals=$!
trap 'kill $server $peripherals 2>/dev/null' EXIT
until [ -e COM1 ] && [ -e COM2 ] && grep -q 127.0.0.1 server.log; do
  kill -0 $server $peripherals
  sleep 0.2
done
echo "run folder $run: SMS in inbox.txt, sent SMS in peripherals.log, locations in locations.txt"
dotnet "$root/src/bin/Debug/net10.0/NetduinoApplication1.dll"
