#!/usr/bin/env bash
# The start: builds the game, starts the game server's stand-in on this machine, then the game from its
# boot object (host/), and stops the server when the game's run ends. Arguments go to the host (frames).
set -euo pipefail
cd "$(dirname "$0")"
export GAME_SERVER_PORT="${GAME_SERVER_PORT:-5080}"
export GAME_SERVER_URL="${GAME_SERVER_URL:-http://127.0.0.1:$GAME_SERVER_PORT}"
dotnet build host/Host.csproj -nologo -v quiet -clp:ErrorsOnly
dotnet build stubs/GameServer/GameServer.csproj -nologo -v quiet -clp:ErrorsOnly
dotnet run --project stubs/GameServer --no-build &
server=$!
trap 'kill $server 2>/dev/null || true' EXIT
for _ in $(seq 50); do
    curl -sf "$GAME_SERVER_URL/ping" >/dev/null 2>&1 && break
    sleep 0.2
done
dotnet run --project host --no-build -- "$@"
