#!/bin/bash
# Installs what is needed, builds, starts the stand-ins and the site on an empty database,
# runs the tests and stops what it started. Run as root from anywhere in the checkout.
ROOT=$(cd "$(dirname "$0")/.." && pwd)
cd "$ROOT"
bash scripts/install.sh || exit 1
trap 'bash scripts/stop.sh' EXIT
bash scripts/start.sh --fresh || exit 1
MONO_IOMAP=all dotnet test tests/EvmeRia.Tests -c Release 2>&1 | tee .run/test.log
exit ${PIPESTATUS[0]}
