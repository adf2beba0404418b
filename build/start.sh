#!/usr/bin/env bash
# Starts the stand-in services (stubs/services.sh) and then the program on the current DISPLAY,
# or under xvfb-run when there is none; the services stop when the program ends.
set -euo pipefail
cd "$(dirname "$0")/.."
for dir in src stubs; do
	if [ -f "$dir/package.json" ] && [ ! -d "$dir/node_modules" ]; then (cd "$dir" && npm ci --no-audit --no-fund); fi
done
source stubs/services.env
export MONO_WINFORMS_XIM_STYLE=disabled
dotnet build src/EvvoTia.csproj
bash stubs/services.sh start
trap "bash $PWD/stubs/services.sh stop" EXIT
cd src/bin/Debug/net10.0
if [ -n "${DISPLAY:-}" ]; then
	dotnet EvvoTia.dll
else
	xvfb-run -a -s "-screen 0 1600x1000x24" dotnet EvvoTia.dll
fi
