#!/bin/bash
# Builds and starts the program: the SQL Server stand-in and the outside-services stand-in,
# then the image web service (fastcgi-mono-server4 behind nginx on http://127.0.0.1:8080).
# State, logs and PIDs go to .run/; scripts/stop.sh stops everything.
# --fresh starts on an empty database. The SQL port is the one App_Data/rdbs.config names;
# SITE_PORT and FCGI_PORT change the site's ports, OUTSIDE=0 leaves the outside stand-in off.
set -e
ROOT=$(cd "$(dirname "$0")/.." && pwd)
RUN=$ROOT/.run
SITE=$ROOT/ImageWebService
SITE_PORT=${SITE_PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9009}
SQL_PORT=$(sed -nE 's/.*Data Source=127\.0\.0\.1,([0-9]+).*/\1/p' "$SITE/App_Data/rdbs.config" | head -1)
mkdir -p "$RUN/nginx-tmp"
if [ "$1" = "--fresh" ]; then rm -rf "$RUN/sqldata" "$RUN/outside"; fi
mkdir -p "$RUN/sqldata" "$RUN/outside"

cd "$ROOT"
build() { dotnet build "$1" -c Release -v q -nologo >>"$RUN/build.log" 2>&1 || { cat "$RUN/build.log"; exit 1; }; }
: >"$RUN/build.log"
build EvmeRia.sln
build stubs/SqlServer
[ "$OUTSIDE" = "0" ] || build stubs/Outside

wait_for() { # wait_for <log> <text> <what>
  for i in $(seq 1 240); do
    grep -q "$2" "$1" 2>/dev/null && return 0
    sleep 0.5
  done
  echo "$3 did not start; see $1"; exit 1
}

setsid dotnet stubs/SqlServer/bin/Release/net10.0/SqlServer.dll --port "$SQL_PORT" --data "$RUN/sqldata" --schema EvmeRia.DAL/Schema.sql >"$RUN/sqlserver.log" 2>&1 &
echo $! >"$RUN/sqlserver.pid"
if [ "$OUTSIDE" != "0" ]; then
  setsid dotnet stubs/Outside/bin/Release/net10.0/Outside.dll --data "$RUN/outside" --cert stubs/Outside/.certs/server.pfx >"$RUN/outside.log" 2>&1 &
  echo $! >"$RUN/outside.pid"
  wait_for "$RUN/outside.log" listening "Outside stand-in"
fi
wait_for "$RUN/sqlserver.log" listening "SQL Server stand-in"

export MONO_IOMAP=all
setsid fastcgi-mono-server4 /applications=/:"$SITE"/ /socket=tcp:127.0.0.1:$FCGI_PORT >"$RUN/fastcgi.log" 2>&1 &
echo $! >"$RUN/fastcgi.pid"
sed -e "s|@RUN@|$RUN|g" -e "s|@SITE@|$SITE|g" -e "s|127.0.0.1:8080|127.0.0.1:$SITE_PORT|" -e "s|127.0.0.1:9009|127.0.0.1:$FCGI_PORT|" scripts/nginx.conf >"$RUN/nginx.conf"
setsid nginx -c "$RUN/nginx.conf" -p "$RUN" >"$RUN/nginx.out" 2>&1 &
echo $! >"$RUN/nginx.pid"
for i in $(seq 1 240); do
  curl -sf -o /dev/null "http://127.0.0.1:$SITE_PORT/Api.ashx?Function=GetMessage" && break
  sleep 0.5
done
curl -sf -o /dev/null "http://127.0.0.1:$SITE_PORT/Api.ashx?Function=GetMessage" || { echo "site did not start; see $RUN"; exit 1; }
echo "started: http://127.0.0.1:$SITE_PORT/ImageService.asmx (SQL Server stand-in on 127.0.0.1:$SQL_PORT)"
