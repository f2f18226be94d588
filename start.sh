#!/usr/bin/env bash
# Builds, starts the game server stand-in on port 5080, runs the host pointed at it (commands on
# standard input), and stops the server at exit.
set -e
cd "$(dirname "$0")"
dotnet build Game.slnx -nologo -v q >&2
dotnet stubs/GameServer/bin/Debug/net10.0/GameServer.dll 5080 >/dev/null &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
until (exec 3<>/dev/tcp/127.0.0.1/5080) 2>/dev/null; do sleep 0.2; done
http_proxy=http://127.0.0.1:5080 dotnet host/bin/Debug/net10.0/Host.dll
