#!/bin/bash
# Starts the site: the search engines' stand-in (stubs/engines.py) on 127.0.0.1:8099,
# fastcgi-mono-server4 for 008_Search with http_proxy pointing at it, and nginx on 127.0.0.1:8080.
# Ctrl-C, or the end of this script, stops what it started.
cd "$(dirname "$0")"
for p in 00*/*.csproj; do [ -f "008_Search/bin/$(basename "$p" .csproj).dll" ] || build=1; done
[ -z "$build" ] || dotnet build Search.slnx || exit 1
pids=()
trap 'kill "${pids[@]}" 2>/dev/null' EXIT
trap 'exit 130' INT TERM
python3 stubs/engines.py 8099 & pids+=($!)
http_proxy=http://127.0.0.1:8099 fastcgi-mono-server4 /applications=/:"$PWD/008_Search" /socket=tcp:127.0.0.1:9000 & pids+=($!)
nginx -p "$PWD/" -c nginx.conf & pids+=($!)
echo "http://127.0.0.1:8080/Default.aspx"
wait
