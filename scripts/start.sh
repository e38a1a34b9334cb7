#!/bin/bash
# Builds and starts the program: the SQL Server stand-in, then the image web service
# (fastcgi-mono-server4 behind nginx on http://127.0.0.1:8080). State, logs and PIDs go to
# .run/; scripts/stop.sh stops everything. Pass --fresh to start on an empty database.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RUN=$ROOT/.run
SITE=$ROOT/005_ImageWebService
mkdir -p "$RUN/nginx-tmp"
if [ "$1" = "--fresh" ]; then rm -rf "$RUN/sqldata"; fi
mkdir -p "$RUN/sqldata"

cd "$ROOT"
dotnet build EvmeRia.sln -c Release -v q -nologo >"$RUN/build.log" 2>&1 || { cat "$RUN/build.log"; exit 1; }
dotnet build stubs/SqlServer -c Release -v q -nologo >>"$RUN/build.log" 2>&1 || { cat "$RUN/build.log"; exit 1; }

wait_for() { # wait_for <file> <text> <what>
  for i in $(seq 1 120); do
    grep -q "$2" "$1" 2>/dev/null && return 0
    sleep 0.5
  done
  echo "$3 did not start; see $1"; exit 1
}

setsid dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll --port 14330 --data "$RUN/sqldata" --schema 004_EvmeRiaDAL/Schema.sql >"$RUN/sqlserver.log" 2>&1 &
echo $! >"$RUN/sqlserver.pid"
wait_for "$RUN/sqlserver.log" listening "SQL Server stand-in"

export MONO_IOMAP=all
setsid fastcgi-mono-server4 /applications=/:"$SITE"/ /socket=tcp:127.0.0.1:9009 >"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"
sed -e "s|@RUN@|$RUN|g" -e "s|@SITE@|$SITE|g" scripts/nginx.conf >"$RUN/nginx.conf"
setsid nginx -c "$RUN/nginx.conf" -p "$RUN" >"$RUN/nginx.out" 2>&1 &
for i in $(seq 1 120); do
  curl -s -o /dev/null "http://127.0.0.1:8080/Api.ashx?Function=GetMessage" && break
  sleep 0.5
done
curl -sf -o /dev/null "http://127.0.0.1:8080/Api.ashx?Function=GetMessage" || { echo "site did not start; see $RUN"; exit 1; }
echo "started: http://127.0.0.1:8080/ImageService.asmx (SQL Server stand-in on 127.0.0.1:14330)"
