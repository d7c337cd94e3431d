#!/bin/bash
# Stands in for Active Directory, which the Exchange export asks for the typed accounts: starts an
# OpenLDAP server (slapd) on ldap://127.0.0.1:38389/ with exchange.schema, the root DSE of rootdse.ldif
# and the accounts of directory.ldif, loaded afresh.
# Prints "started", or "running" when it already runs. stop.sh stops it.
set -e
here="$(cd "$(dirname "$0")" && pwd)"
port=38389
run="${TMPDIR:-/tmp}/edbconverter-ldap-$port"
PATH="$PATH:/usr/sbin"
if [ -f "$run/slapd.pid" ] && kill -0 "$(cat "$run/slapd.pid")" 2>/dev/null; then
    echo running
    exit 0
fi
rm -rf "$run"
mkdir -p "$run/db"
sed -e "s|@HERE@|$here|g" -e "s|@RUN@|$run|g" "$here/slapd.conf" > "$run/slapd.conf"
slapadd -q -f "$run/slapd.conf" -l "$here/directory.ldif"
slapd -f "$run/slapd.conf" -h "ldap://127.0.0.1:$port/"
for i in $(seq 50); do
    if ldapsearch -x -H "ldap://127.0.0.1:$port/" -s base -b "" >/dev/null 2>&1; then
        echo started
        exit 0
    fi
    sleep 0.1
done
echo "slapd did not answer on port $port" >&2
exit 1
