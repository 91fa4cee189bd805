#!/usr/bin/env bash
# Starts the SQL Server stand-in (not SQL Server) for the DAL's tests and example: a private
# PostgreSQL cluster (trust auth, Unix socket only, its own port) and the TDS stand-in on
# 127.0.0.1:${SQLSERVER_PORT:-1433}, both in the background. Idempotent: what already runs stays.
# Settings: SQLSERVER_PORT, STAND_IN_DIR (state folder), PG_PORT.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
port=${SQLSERVER_PORT:-1433}
state=${STAND_IN_DIR:-/tmp/sqlserver-stand-in}
pg_port=${PG_PORT:-54329}
pg_bin=$(ls -d /usr/lib/postgresql/*/bin 2>/dev/null | sort -V | tail -1)
[ -n "$pg_bin" ] || { echo "PostgreSQL server binaries not found (install postgresql)" >&2; exit 1; }

pg=$state/pg
mkdir -p "$pg/cluster" "$state/data"
as_pg() {  # PostgreSQL refuses to run as root: root runs it as the postgres user
  if [ "$(id -u)" = 0 ]; then chown -R postgres "$pg"; runuser -u postgres -- "$@"; else "$@"; fi
}
if [ ! -f "$pg/cluster/PG_VERSION" ]; then
  as_pg "$pg_bin/initdb" -D "$pg/cluster" -U postgres -A trust -E UTF8 --locale=C.UTF-8 >"$state/initdb.log"
fi
if ! as_pg "$pg_bin/pg_ctl" -D "$pg/cluster" status >/dev/null 2>&1; then
  as_pg "$pg_bin/pg_ctl" -D "$pg/cluster" -l "$pg/postgres.log" -w start \
    -o "-c listen_addresses='' -c unix_socket_directories='$pg' -p $pg_port" >/dev/null
fi

answers() { timeout 1 bash -c "</dev/tcp/127.0.0.1/$port" 2>/dev/null; }
if ! answers; then
  dotnet build "$here/SqlServer.csproj" -c Release -o "$state/bin" -v quiet -nologo >"$state/build.log" 2>&1 \
    || { cat "$state/build.log" >&2; exit 1; }
  nohup dotnet "$state/bin/SqlServerStandIn.dll" --port "$port" --data "$state/data" \
    --pg "Host=$pg;Port=$pg_port;Username=postgres" >"$state/stand-in.log" 2>&1 &
  for _ in $(seq 1 100); do answers && break; sleep 0.2; done
  answers || { cat "$state/stand-in.log" >&2; exit 1; }
fi
echo "SQL Server stand-in on 127.0.0.1:$port (PostgreSQL in $pg, port $pg_port)"
