#!/usr/bin/env bash
# Installs (when missing) and starts MariaDB and PostgreSQL on 127.0.0.1 only, then creates the
# database, user and schema the tests use: every */sql/*mariadb*.sql (the parts' own schemas and
# tests/sql) into MariaDB's wellavio_test, every */sql/*postgres*.sql into PostgreSQL's.
# MariaDB stands in for SQL Server; PostgreSQL serves PGDatabase. Run as root.
set -euo pipefail
cd "$(dirname "$0")/.."
export DEBIAN_FRONTEND=noninteractive
missing=""
for p in mariadb-server postgresql; do dpkg -s "$p" >/dev/null 2>&1 || missing="$missing $p"; done
if [ -n "$missing" ]; then
  apt-get update -qq
  apt-get install -y -qq $missing >/dev/null
fi

# MariaDB
if ! mysqladmin ping --silent >/dev/null 2>&1; then
  mkdir -p /run/mysqld && chown mysql:mysql /run/mysqld
  (mysqld_safe --bind-address=127.0.0.1 >/dev/null 2>&1 &)
  for i in $(seq 60); do mysqladmin ping --silent >/dev/null 2>&1 && break; sleep 1; done
fi
mysql -uroot <<'SQL'
CREATE DATABASE IF NOT EXISTS wellavio_test;
CREATE USER IF NOT EXISTS 'wellavio'@'127.0.0.1' IDENTIFIED BY 'wellavio';
CREATE USER IF NOT EXISTS 'wellavio'@'localhost' IDENTIFIED BY 'wellavio';
GRANT ALL ON wellavio_test.* TO 'wellavio'@'127.0.0.1';
GRANT ALL ON wellavio_test.* TO 'wellavio'@'localhost';
-- A second database on the same server, for the tests of a procedure name that both hold.
CREATE DATABASE IF NOT EXISTS wellavio_other;
GRANT ALL ON wellavio_other.* TO 'wellavio'@'127.0.0.1';
GRANT ALL ON wellavio_other.* TO 'wellavio'@'localhost';
SQL
for f in */sql/*mariadb*.sql; do
  if [ -f "$f" ]; then mysql -uroot wellavio_test < "$f"; fi
done

# PostgreSQL: the packaged cluster, listening on 127.0.0.1 only.
ver=$(ls /etc/postgresql | sort -n | tail -1)
if ! pg_lsclusters -h | awk '{print $4}' | grep -q online; then
  pg_ctlcluster "$ver" main start -- -o "-c listen_addresses=127.0.0.1"
fi
cd /tmp
su postgres -c "psql -q -v ON_ERROR_STOP=1 -d postgres" <<'SQL'
DO $$ BEGIN
  IF NOT EXISTS (SELECT FROM pg_roles WHERE rolname = 'wellavio') THEN
    CREATE ROLE wellavio LOGIN PASSWORD 'wellavio';
  END IF;
END $$;
SQL
su postgres -c "psql -q -d postgres -tAc \"SELECT 1 FROM pg_database WHERE datname = 'wellavio_test'\"" | grep -q 1 ||
  su postgres -c "createdb -O wellavio wellavio_test"
cd - >/dev/null
for f in */sql/*postgres*.sql; do
  if [ -f "$f" ]; then
    PGPASSWORD=wellavio PGOPTIONS="-c client_min_messages=warning" psql -q -v ON_ERROR_STOP=1 -h 127.0.0.1 -U wellavio -d wellavio_test -f "$f"
  fi
done
