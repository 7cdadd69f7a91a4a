#!/bin/bash
# Builds and starts the shop, runs the tests through its pages, then stops the servers that start.sh started.
cd "$(dirname "$0")"
bash start.sh || exit 1
dotnet test tests
code=$?
apache2 -f "$(pwd)/conf/httpd.conf" -k stop
pkill -f "mod-mono-server4.*--port 9000"
exit $code
