#!/usr/bin/env bash
# Start script of the stand-ins: builds, starts the bank server (stubs/BankServer) on 127.0.0.1, waits for its port,
# runs the phone (stubs/Device) in the foreground and stops the server when the phone quits.
#   stubs/start.sh [PORT]        the server on PORT (a free port from 5443 up when left out)
#   stubs/start.sh --no-server   the phone alone, pointed at a closed port (the app's connection-error path)
# Further arguments go to the Device (e.g. --data DIR, the app's data folder; /tmp/android-device by default).
set -e
cd "$(dirname "$0")/.."

server=yes
port=
device_args=()
for a in "$@"; do
	case "$a" in
		--no-server) server=no ;;
		[0-9]*) [ -z "$port" ] && [ "$prev" != --sdk ] && port="$a" || device_args+=("$a") ;;
		*) device_args+=("$a") ;;
	esac
	prev="$a"
done

listening() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

echo "building..." >&2
dotnet build stubs/BankServer/BankServer.csproj -nologo -v q >/tmp/start-build.log 2>&1 &&
	dotnet build stubs/Device/Device.csproj -nologo -v q >>/tmp/start-build.log 2>&1 || { cat /tmp/start-build.log >&2; exit 1; }

if [ -z "$port" ]; then
	port=5443
	while listening "$port"; do port=$((port + 1)); done
fi

if [ "$server" = yes ]; then
	dotnet stubs/BankServer/bin/Debug/net10.0/BankServer.dll "$port" >/tmp/bankserver-$port.log 2>&1 &
	server_pid=$!
	trap 'kill "$server_pid" 2>/dev/null; wait "$server_pid" 2>/dev/null || true' EXIT
	for _ in $(seq 1 300); do
		listening "$port" && break
		kill -0 "$server_pid" 2>/dev/null || { cat /tmp/bankserver-$port.log >&2; exit 1; }
		sleep 0.2
	done
	listening "$port" || { echo "the bank server did not open port $port" >&2; exit 1; }
	echo "bank server: https://127.0.0.1:$port/ (log /tmp/bankserver-$port.log)" >&2
else
	echo "no bank server: the phone is pointed at the closed port $port" >&2
fi

dotnet stubs/Device/bin/Debug/net10.0/Device.dll "https://127.0.0.1:$port/" "${device_args[@]}"
