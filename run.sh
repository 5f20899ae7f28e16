#!/usr/bin/env bash
# ./run.sh start  - builds, starts both stand-ins (stubs/) and runs the service under mono-service
# ./run.sh test   - builds, starts both stand-ins on their own ports and files, runs the tests
set -euo pipefail
cd "$(dirname "$0")"

if ! command -v mono-service >/dev/null 2>&1; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-complete mono-4.0-service
fi

export MONO_IOMAP=all
stubs=()
trap 'kill "${stubs[@]}" 2>/dev/null || true' EXIT

start_stubs() {  # folder
    mkdir -p "$1"
    python3 stubs/tds_stub.py --port 14330 --db "$1/dorlaria.db" & stubs+=($!)
    python3 stubs/hub_stub.py --port 18080 --state "$1/hub.json" & stubs+=($!)
    for port in 14330 18080; do
        for _ in $(seq 50); do (echo >"/dev/tcp/127.0.0.1/$port") 2>/dev/null && break; sleep 0.2; done
    done
}

case "${1:-}" in
start)
    dotnet build src -c Release
    start_stubs run
    mkdir -p run/eventlog /var/tmp/dorlaria/resimler
    export MONO_EVENTLOG_TYPE="local:$PWD/run/eventlog"
    mono-service --no-daemon -l:run/service.lock src/bin/Release/net48/service.dorlaria.britevan.exe
    ;;
test)
    rm -rf run/test && mkdir -p run/test && start_stubs run/test >run/test/stubs.log 2>&1
    dotnet test tests
    ;;
*)
    echo "usage: $0 start|test" >&2; exit 2 ;;
esac
