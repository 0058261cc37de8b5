#!/usr/bin/env bash
# Starts PostgreSQL (Debian's cluster "main" of the newest installed version) and makes the update
# program's database: user prilavo (password prilavo), database prilavo, the tables of schema.sql.
set -euo pipefail
schema=$(cd "$(dirname "$0")" && pwd)/schema.sql
as_postgres() { (cd / && runuser -u postgres -- "$@"); }
version=$(ls /etc/postgresql | sort -V | tail -n 1)
pg_ctlcluster "$version" main status >/dev/null || pg_ctlcluster "$version" main start
as_postgres psql -qtAc "SELECT 1 FROM pg_roles WHERE rolname = 'prilavo'" | grep -q 1 ||
    as_postgres psql -qc "CREATE ROLE prilavo LOGIN PASSWORD 'prilavo'"
as_postgres psql -qtAc "SELECT 1 FROM pg_database WHERE datname = 'prilavo'" | grep -q 1 ||
    as_postgres createdb -O prilavo prilavo
PGPASSWORD=prilavo PGOPTIONS=--client-min-messages=warning psql -q -h localhost -U prilavo -d prilavo -f "$schema"
