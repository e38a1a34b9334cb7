#!/bin/bash
# Stops what scripts/start.sh started.
RUN=$(cd "$(dirname "$0")/.." && pwd)/.run
for name in nginx fastcgi outside sqlserver; do
  if [ -f "$RUN/$name.pid" ]; then
    kill $(cat "$RUN/$name.pid") 2>/dev/null
    rm -f "$RUN/$name.pid"
  fi
done
true
