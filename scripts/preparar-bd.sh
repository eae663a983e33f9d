#!/usr/bin/env bash
# Arranca MariaDB si no está corriendo, crea la base de datos dranoto y su usuario, y carga el esquema.
set -euo pipefail
cd "$(dirname "$0")/.."

if ! mysqladmin ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld
    chown mysql:mysql /run/mysqld
    (mysqld_safe --user=mysql >/dev/null 2>&1 &)
    for i in $(seq 60); do
        mysqladmin ping >/dev/null 2>&1 && break
        sleep 1
    done
fi

mysql <<'SQL'
DROP DATABASE IF EXISTS dranoto;
CREATE DATABASE dranoto CHARACTER SET utf8mb4;
CREATE USER IF NOT EXISTS 'dranoto'@'localhost' IDENTIFIED BY 'dranoto';
GRANT ALL ON dranoto.* TO 'dranoto'@'localhost';
SQL
mysql dranoto < src/DataLibrary/DranoTo/DranoTo.sql
echo "Base de datos dranoto lista."
