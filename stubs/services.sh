#!/usr/bin/env bash
# Starts and stops the local stand-ins the program and its tests talk to: the stand-in web server
# (stubs/Server, on 127.0.0.1:$EVVOTIA_STUB_PORT, default 5077) and the azurite blob emulator
# (127.0.0.1:10000). Installs are not done here: `npm ci` in stubs/ brings azurite.
#   stubs/services.sh start | stop
set -euo pipefail
here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
state="${TMPDIR:-/tmp}/evvotia-services"
pids="$state/pids"
port="${EVVOTIA_STUB_PORT:-5077}"

stop() {
	if [ -f "$pids" ]; then
		while read -r pid; do kill "$pid" 2>/dev/null || true; done < "$pids"
		rm -f "$pids"
	fi
}

# wait_for PID PORT NAME LOG: until something listens on PORT, or the process has ended.
wait_for() {
	for _ in $(seq 1 120); do
		if (exec 3<>"/dev/tcp/127.0.0.1/$2") 2>/dev/null; then return 0; fi
		if ! kill -0 "$1" 2>/dev/null; then break; fi
		sleep 0.5
	done
	echo "$3 did not start; its log ($4):" >&2
	cat "$4" >&2
	stop
	exit 1
}

# create_container NAME: the blob containers the program uploads to, made in azurite with its
# well-known development account key (Shared Key signing), with public read access for blobs, as the
# program reads the blobs back from their plain URLs.
create_container() {
	local account=devstoreaccount1 version=2020-10-02 date
	local key="Eby8vdM02xNOcqFlqUwJPLlmEtlCDXJ1OUzFT50uSRZ6IFsuFq2UVErCz4I6tq/K1SZFPTOtr/KBHBeksoGMGw=="
	date="$(LC_ALL=C TZ=GMT date '+%a, %d %b %Y %H:%M:%S GMT')"
	local sign="PUT\n\n\n\n\n\n\n\n\n\n\n\nx-ms-blob-public-access:blob\nx-ms-date:$date\nx-ms-version:$version\n/$account/$account/$1\nrestype:container"
	local signature
	signature="$(printf "$sign" | openssl dgst -sha256 -mac HMAC -macopt "hexkey:$(printf %s "$key" | base64 -d | xxd -p -c 256)" -binary | base64 -w0)"
	curl -s -o /dev/null -X PUT -H "x-ms-blob-public-access: blob" -H "x-ms-date: $date" -H "x-ms-version: $version" -H "Content-Length: 0" \
		-H "Authorization: SharedKey $account:$signature" "http://127.0.0.1:10000/$account/$1?restype=container"
}

case "${1:-}" in
start)
	stop
	rm -rf "$state" && mkdir -p "$state/azurite"
	dotnet build "$here/Server/Server.csproj" -nologo -v q > "$state/build.log" 2>&1 || { cat "$state/build.log" >&2; exit 1; }
	EVVOTIA_STUB_PORT="$port" nohup dotnet "$here/Server/bin/Debug/net10.0/Server.dll" < /dev/null > "$state/server.log" 2>&1 &
	server=$!
	echo "$server" >> "$pids"
	nohup "$here/node_modules/.bin/azurite-blob" --blobHost 127.0.0.1 --blobPort 10000 --location "$state/azurite" \
		--skipApiVersionCheck --loose < /dev/null > "$state/azurite.log" 2>&1 &
	azurite=$!
	echo "$azurite" >> "$pids"
	wait_for "$server" "$port" "stand-in server" "$state/server.log"
	wait_for "$azurite" 10000 "azurite" "$state/azurite.log"
	for container in customerjobdocument typistratings audiomaps aitranscripts typisttrainingjobs; do
		create_container "$container"
	done
	echo "services started: stand-in server on 127.0.0.1:$port, azurite blob on 127.0.0.1:10000 (pids in $pids)"
	;;
stop)
	stop
	;;
*)
	echo "usage: $0 start|stop" >&2
	exit 2
	;;
esac
