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

# A user of its own, its password stored as SecurityHelper.Encode stores it; the key is computed
# as a client computes it.
db="$root/005_ALSARAWeb/App_Data/ALSARA.db"
user="check$port$RANDOM"
python3 - "$db" "$user" <<'PY'
import sqlite3, sys
encoded = "".join(chr((ord(c) + ord("DMV6"[i % 4])) % 256) for i, c in enumerate("pw-check"))
with sqlite3.connect(sys.argv[1]) as db:
    db.execute("INSERT INTO Settings_Users_T (Name, Password) VALUES (?, ?)", (sys.argv[2], encoded))
PY
token=$(curl -s -m 60 "$url/api2/auth?user=$user" | tr -d '"')
auth=$(python3 - "$token" <<'PY'
import hashlib, sys
h = lambda s: hashlib.sha256(s.encode()).hexdigest().upper() if s else ""
token, pw = sys.argv[1], "pw-check"
for _ in range(12):
    pw = h(pw)
print(h(token + h(token + pw) + h(h(h(token + token))) + h(token + token + pw)) + "/" + token)
PY
)
check "GET /api/auth/verify signs in" "true" "$url/api/auth/verify/$auth"
check "PUT /api/timeperiods/add" "true" -X PUT -H "Content-Type: application/json" \
    -d "{\"StartDate\":\"2026-03-02T00:00:00\",\"EndDate\":\"2026-03-08T00:00:00\",\"Note\":\"$user\"}" "$url/api/timeperiods/add/$auth"
check "the request body is logged" "$user" "$url/api/logs/$auth"

# Images: a multipart upload is stored in Data_Images_T under the name of the file it was written
# to in App_Data; GET by that name gives the same bytes back.
python3 -c 'import os, sys; sys.stdout.buffer.write(b"\xff\xd8\xff\xe0" + os.urandom(2000))' > "$root/005_ALSARAWeb/App_Data/check-$user.jpg"
check "PUT /api/images/add" "" -X PUT -F "photo=@$root/005_ALSARAWeb/App_Data/check-$user.jpg" "$url/api/images/add/$auth"
guid=$(sqlite3 "$db" "SELECT ImageGuid FROM Data_Images_T WHERE PhysicalPath = 'check-$user.jpg'")
[ -n "$guid" ] || { echo "start check FAILED: the uploaded image is not stored"; exit 1; }
[ -z "$(ls "$root/005_ALSARAWeb/App_Data" | grep BodyPart_ || true)" ] || { echo "start check FAILED: temp file left"; exit 1; }
curl -s -m 60 "$url/api2/images?id=$guid&key=${auth%/*}&token=${auth#*/}" -o "$root/005_ALSARAWeb/App_Data/back-$user.jpg"
cmp "$root/005_ALSARAWeb/App_Data/check-$user.jpg" "$root/005_ALSARAWeb/App_Data/back-$user.jpg"
rm -f "$root/005_ALSARAWeb/App_Data/check-$user.jpg" "$root/005_ALSARAWeb/App_Data/back-$user.jpg"
echo "start check ok: image upload read back"

# Reports: a report file of its own in the ReportLocation folder; the catalogue, the selection
# list, a saved link and the report rendered from the link, over the employees this check adds.
python3 - "$db" "$root/005_ALSARAWeb/App_Data/Reports/check$port.dmreport" "$user" <<'PY'
import sqlite3, sys, zipfile
with sqlite3.connect(sys.argv[1]) as db:
    required = {c[1]: "2026-01-01" if c[2] == "DATETIME" else 0 for c in db.execute("PRAGMA table_info(Data_Employee_T)") if c[3]}
    for emp in ("A", "B"):
        row = dict(required, EmployeeID=sys.argv[3] + emp, LastName="Name" + emp)
        db.execute("INSERT INTO Data_Employee_T (%s) VALUES (%s)" % (",".join(row), ",".join("?" * len(row))), list(row.values()))
with zipfile.ZipFile(sys.argv[2], "w") as z:
    z.writestr("Configuration.json", '{"Identifier":"check%s","ReportName":"Check","FilterLevels":[],"SelectBy":[{"DisplayText":"Employee",'
               '"ListQuery":"EmployeeID AS ID, LastName AS Display FROM Data_Employee_T WHERE EmployeeID LIKE \'%s%%\'",'
               '"SelectQuery":"EmployeeID = {{VALUE}}"}]}' % (sys.argv[2].split("check")[-1][:-9], sys.argv[3]))
    z.writestr("Query_All.sql", "/* all */ SELECT EmployeeID, LastName FROM Data_Employee_T WHERE EmployeeID LIKE '%s%%' ORDER BY EmployeeID" % sys.argv[3])
    z.writestr("Query_Item.sql", "/* item */ SELECT EmployeeID, LastName FROM Data_Employee_T WHERE {{SELECTQUERY}}")
    z.writestr("SelectByList.sql", "/* list */ SELECT {{SELECTBY}} {{FILTERTEXT}} ORDER BY ID")
    z.writestr("check.rpt", "{?DateFirst} {?DateLast}")
PY
item="{\"Identifier\":\"check$port\",\"Start\":\"2026-01-01T00:00:00\",\"End\":\"2026-01-31T00:00:00\",\"Format\":\"CSV\",\"SelectBy\":\"Employee\",\"FilterItems\":[]}"
check "GET /api/reports lists the report" '"ReportName":"Check"' "$url/api/reports/$auth"
check "POST /api/reports gives the selection list" "{\"Display\":\"NameB\",\"ID\":\"${user}B\"}" -X POST -H "Content-Type: application/json" -d "$item" "$url/api/reports/$auth"
link=$(curl -s -m 60 -X PUT -H "Content-Type: application/json" -d "$item" "$url/api/reports/$auth" | tr -d '"')
check "GET the saved report renders its rows" "${user}A,NameA" "$url/api2/reports?id=$link&key=${auth%/*}&token=${auth#*/}"
check "GET the saved report for one value" "${user}B,NameB" "$url/api2/reports?id=$link&value=${user}B&key=${auth%/*}&token=${auth#*/}"
rm -f "$root/005_ALSARAWeb/App_Data/Reports/check$port.dmreport"
