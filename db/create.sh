#!/bin/bash
# Creates the SelleZa database on the local PostgreSQL (the SQL Server stand-in): the role and database of the
# connection string in Host/App.config, then loads stubs/SqlServer/sqlserver_standin.sql, db/schema.sql and db/seed.sql.
# Idempotent: drops and recreates the database (named by the first argument, selleza if none). Run as root (psql runs as the postgres OS user); PostgreSQL must be started.
set -euo pipefail
cd "$(dirname "$0")/.."
DB=${1:-selleza}
ROLE=selleza
PASSWORD=selleza

su postgres -c "psql -X -v ON_ERROR_STOP=1 -q -d postgres" <<SQL
SET client_min_messages = warning;
DO \$\$ BEGIN
  IF NOT EXISTS (SELECT 1 FROM pg_roles WHERE rolname = '$ROLE') THEN
    CREATE ROLE $ROLE LOGIN PASSWORD '$PASSWORD';
  ELSE
    ALTER ROLE $ROLE LOGIN PASSWORD '$PASSWORD';
  END IF;
END \$\$;
DROP DATABASE IF EXISTS $DB WITH (FORCE);
CREATE DATABASE $DB OWNER $ROLE ENCODING 'UTF8' TEMPLATE template0;
SQL

for f in stubs/SqlServer/sqlserver_standin.sql db/schema.sql db/seed.sql; do
  # loaded as the owner role, so the program (which connects as that role) owns every object
  su postgres -c "psql -X -v ON_ERROR_STOP=1 -q -d $DB -c 'SET ROLE $ROLE' -f -" < "$f" >/dev/null
done
echo "database $DB created"
