#!/bin/bash
# Installs what the shop needs, starts PostgreSQL, builds, starts mod-mono-server4 and Apache.
set -e
cd "$(dirname "$0")"
ROOT=$(pwd)
if ! command -v mod-mono-server4 >/dev/null || ! command -v mcs >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel libapache2-mod-mono
fi
service postgresql start
cd /tmp
su postgres -c "psql -tAc \"SELECT 1 FROM pg_roles WHERE rolname='evretix'\"" | grep -q 1 \
    || su postgres -c "psql -c \"CREATE ROLE evretix LOGIN PASSWORD 'evretix'\""
su postgres -c "psql -tAc \"SELECT 1 FROM pg_database WHERE datname='evretix'\"" | grep -q 1 \
    || su postgres -c "createdb -O evretix evretix"
cd "$ROOT"
PGPASSWORD=evretix psql -h 127.0.0.1 -U evretix -d evretix -q -f db/schema.sql
dotnet build src
# mod-mono-server4 stops when src/bin changes: start it anew after each build
pkill -f "mod-mono-server4.*--port 9000" && sleep 2
nohup mod-mono-server4 --port 9000 --address 127.0.0.1 --applications "/:$ROOT/src" --nonstop >/tmp/shop-mono.log 2>&1 &
if ! [ -f /tmp/shop-httpd.pid ] || ! kill -0 "$(cat /tmp/shop-httpd.pid)" 2>/dev/null; then
    apache2 -f "$ROOT/conf/httpd.conf" -k start
fi
URL=http://127.0.0.1:8080/wap/Shop/Default.aspx
for i in $(seq 60); do
    curl -sf -X POST "$URL" >/dev/null && echo "The shop: $URL" && exit 0
    sleep 2
done
echo "The shop did not answer at $URL" >&2
exit 1
