#!/bin/bash
# Creates DORNEVO's database on the local MariaDB (the stand-in of DORNEVO's MySQL server): the database and
# its user, then loads stubs/DORNEVO/dornevo.sql. The program reaches it through the integration parameters
# it stores (server 127.0.0.1, port 3306, database/user/password below).
# Idempotent: drops and recreates the database. Run as root (mysql logs in through the socket); MariaDB must
# be started.
set -euo pipefail
cd "$(dirname "$0")"
DB=dornevo
USER=dornevo
PASSWORD=dornevo

mysql -uroot <<SQL
DROP DATABASE IF EXISTS $DB;
CREATE DATABASE $DB CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS '$USER'@'localhost' IDENTIFIED BY '$PASSWORD';
CREATE USER IF NOT EXISTS '$USER'@'127.0.0.1' IDENTIFIED BY '$PASSWORD';
ALTER USER '$USER'@'localhost' IDENTIFIED BY '$PASSWORD';
ALTER USER '$USER'@'127.0.0.1' IDENTIFIED BY '$PASSWORD';
GRANT ALL PRIVILEGES ON $DB.* TO '$USER'@'localhost';
GRANT ALL PRIVILEGES ON $DB.* TO '$USER'@'127.0.0.1';
SQL

mysql -uroot "$DB" < dornevo.sql
echo "database $DB created"
