#!/usr/bin/env bash
# Start check: starts the service with the README command on a free local port, checks real
# answers from it, then stops it by its process id.
set -euo pipefail
root="$(cd "$(dirname "$0")/.." && pwd)"
port=$(python3 -c 'import socket
for p in range(18080, 18980, 2):
    try:
        for q in (p, p + 1): socket.socket().bind(("127.0.0.1", q))
        print(p); break
    except OSError: pass')
bash "$root/005_ALSARAWeb/start.sh" "$port" &
pid=$!
trap 'kill $pid 2>/dev/null; wait $pid 2>/dev/null || true' EXIT
url="http://127.0.0.1:$port"
for i in $(seq 1 90); do
    curl -sf -m 10 "$url/api/test/program" >/dev/null && break
    sleep 2
done

check() { # name, expected text, curl arguments...
    local name="$1" expected="$2"; shift 2
    local body; body=$(curl -s -m 60 "$@")
    if [[ "$body" != *"$expected"* ]]; then
        echo "start check FAILED: $name: expected '$expected', got: ${body:0:400}"; exit 1
    fi
    echo "start check ok: $name"
}
check "GET /home renders the page" "<h1>ALSARA.Web</h1>" "$url/home"
check "GET /api/version" "ALSARA.Web Version:" "$url/api/version"
check "GET /api/test/program" "true" "$url/api/test/program"
check "GET /api/test/conn" "true" "$url/api/test/conn"
