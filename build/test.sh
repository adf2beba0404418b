#!/usr/bin/env bash
# Builds the program, its stand-ins and tests, starts the stand-in services and runs every test
# under Xvfb. Usage: bash build/test.sh [dotnet test arguments]
set -euo pipefail
cd "$(dirname "$0")/.."
for dir in src stubs; do
	if [ -f "$dir/package.json" ] && [ ! -d "$dir/node_modules" ]; then (cd "$dir" && npm ci --no-audit --no-fund); fi
done
export MONO_WINFORMS_XIM_STYLE=disabled
if [ -f stubs/services.sh ]; then
	source stubs/services.env
	bash stubs/services.sh start
	stop_services="bash $PWD/stubs/services.sh stop; pkill -f -- '--user-data-dir=.*evvotia-browser-' || true"
	trap "$stop_services" EXIT
fi
dotnet build tests/EvvoTia.Tests
# The tests' display: Xvfb takes the first display number free of other servers (-displayfd), with no
# authorization file; its messages are shown when no client can reach it.
xvfb_log=$(mktemp)
Xvfb -displayfd 3 -nolisten tcp -screen 0 1600x1000x24 3> "$xvfb_log.display" 2> "$xvfb_log" &
trap "kill $! 2> /dev/null || true; rm -f $xvfb_log $xvfb_log.display; ${stop_services:-}" EXIT
for _ in $(seq 100); do if [ -s "$xvfb_log.display" ]; then break; fi; sleep 0.1; done
export DISPLAY=":$(cat "$xvfb_log.display")"
unset XAUTHORITY
if ! xdotool getdisplaygeometry > /dev/null; then cat "$xvfb_log" >&2; exit 1; fi
dotnet test tests/EvvoTia.Tests --no-build "$@"
