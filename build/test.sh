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
	trap "bash $PWD/stubs/services.sh stop; pkill -f -- '--user-data-dir=.*evvotia-browser-' || true" EXIT
fi
dotnet build tests/EvvoTia.Tests
xvfb-run -a -s "-screen 0 1600x1000x24" dotnet test tests/EvvoTia.Tests --no-build "$@"
