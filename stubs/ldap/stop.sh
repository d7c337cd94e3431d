#!/bin/bash
# Stops the directory stand-in started by start.sh and waits until its port is free.
port=38389
run="${TMPDIR:-/tmp}/edbconverter-ldap-$port"
if [ -f "$run/slapd.pid" ]; then
    kill "$(cat "$run/slapd.pid")" 2>/dev/null
    rm -f "$run/slapd.pid"
fi
for i in $(seq 50); do
    (exec 3<>"/dev/tcp/127.0.0.1/$port") 2>/dev/null || exit 0
    sleep 0.1
done
exit 0
