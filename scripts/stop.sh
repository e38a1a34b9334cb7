#!/bin/bash
# Stops what scripts/start.sh started.
RUN=$(cd "$(dirname "$0")/.." && pwd)/.run
for name in nginx fastcgi sqlserver; do
  if [ -f "$RUN/$name.pid" ]; then
    kill $(cat "$RUN/$name.pid") 2>/dev/null
    rm -f "$RUN/$name.pid"
  fi
done
pkill -f "fastcgi-mono-server4.*127.0.0.1:9009" 2>/dev/null
true
