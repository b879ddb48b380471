#!/usr/bin/env bash
# Starts the web service on 127.0.0.1: Debian's fastcgi-mono-server4 behind nginx, over the SQLite
# database App_Data/ALSARA.db (made from 003_ALSARAORM/Model/ALSARAContext.sql when absent).
# Usage: bash 005_ALSARAWeb/start.sh [port]   (default 8080; FastCGI uses port + 1). Ctrl-C stops both.
set -euo pipefail
site="$(cd "$(dirname "$0")" && pwd)"
port="${1:-8080}"
fcgi=$((port + 1))

dotnet build "$site/ALSARA.Web.csproj" -nologo -v q
mkdir -p "$site/App_Data/Reports"
if [ ! -f "$site/App_Data/ALSARA.db" ]; then
    sqlite3 "$site/App_Data/ALSARA.db" < "$site/../003_ALSARAORM/Model/ALSARAContext.sql"
fi

run="$(mktemp -d)"
sed -e "s|@PORT@|$port|; s|@FCGI@|$fcgi|; s|@ROOT@|$site|" "$site/nginx.conf" > "$run/nginx.conf"
pids=""
stop() {
    [ -z "$pids" ] || kill $pids 2>/dev/null || true
    wait || true
    rm -rf "$run"
}
trap stop EXIT
trap 'exit 130' INT TERM

cd "$site"
LD_LIBRARY_PATH="$site/bin" fastcgi-mono-server4 /applications=/:"$site" /socket=tcp:127.0.0.1:$fcgi &
pids="$!"
nginx -p "$run/" -e "$run/error.log" -c "$run/nginx.conf" &
pids="$pids $!"
echo "ALSARA.Web: http://127.0.0.1:$port/home  (API under http://127.0.0.1:$port/api)"
wait
