#!/bin/sh
# Starts the SOAP database stand-in (stubs/MediaStreamerDB), then MediaStreamerService under
# mono-service, both working in the run folder given as $1 (default /tmp/123MediaStreamer). The run
# folder holds the stand-in's lists MediaFiles.txt and Hosts.txt, the service's cache (CacheData/),
# the service's event log (eventlog/) and the stand-in's log (db.log). Stop both with
#   kill $(cat <run folder>/service.lock) $(cat <run folder>/db.pid)
set -e
repo=$(cd "$(dirname "$0")/../.." && pwd)
run=${1:-/tmp/123MediaStreamer}
mkdir -p "$run"
cd "$run"
touch MediaFiles.txt Hosts.txt
mono "$repo/stubs/MediaStreamerDB/bin/Debug/MediaStreamerDB.exe" --files MediaFiles.txt --hosts Hosts.txt > db.log 2>&1 &
echo $! > db.pid
# The service asks the stand-in for its port as it starts: wait until the stand-in answers.
for i in $(seq 50); do curl -s -o /dev/null http://127.0.0.1:18731/ && break; sleep 0.2; done
MONO_IOMAP=all MONO_EVENTLOG_TYPE="local:$run/eventlog" mono-service -d:"$run" -l:"$run/service.lock" \
    "$repo/012_MediaStreamerService/bin/Debug/MediaStreamerService.exe"
