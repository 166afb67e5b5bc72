#!/usr/bin/env bash
# Starts the app on the AndroidHost stand-in, with the LiveCam stand-in serving on 127.0.0.1 and
# HTTP_PROXY pointing the app's requests at it. The app runs until its input ends (Ctrl+D).
set -euo pipefail
cd "$(dirname "$0")"
port=${LIVECAM_PORT:-5080}

dotnet build LiveCamApi -v q -nologo >/dev/null
dotnet build AndroidHost -v q -nologo >/dev/null
dotnet run --no-build --project LiveCamApi -- "$port" >/dev/null &
server=$!
trap 'kill $server' EXIT
until (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done

HTTP_PROXY="http://127.0.0.1:$port" dotnet run --no-build --project AndroidHost
