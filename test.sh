#!/usr/bin/env bash
# Builds the library and runs all tests under Mono, with MariaDB and the web service stand-in running.
set -eu
cd "$(dirname "$0")"
logs=tests/bin/logs
port=${SERVICE_PORT:-18080}
mkdir -p "$logs"

dotnet build tests/Program.Tests.csproj

started=()
trap 'for pid in ${started[@]+"${started[@]}"}; do kill "$pid"; wait "$pid" || true; done' EXIT

if ! mysqladmin ping >/dev/null 2>&1; then
    mkdir -p /run/mysqld
    chown mysql:mysql /run/mysqld
    mysqld --user=mysql > "$logs/mariadb.log" 2>&1 &
    started+=($!)
    until mysqladmin ping >/dev/null 2>&1; do sleep 1; done
fi
mysql -e "CREATE DATABASE IF NOT EXISTS programtest;
    CREATE USER IF NOT EXISTS 'dbuser'@'localhost' IDENTIFIED BY 'DB_PASSWORD';
    GRANT ALL ON programtest.* TO 'dbuser'@'localhost';"

python3 stubs/service.py "$port" > "$logs/service.log" 2>&1 &
started+=($!)
until (echo > "/dev/tcp/127.0.0.1/$port") 2>/dev/null; do sleep 0.2; done

http_proxy=http://127.0.0.1:$port no_proxy=127.0.0.1,localhost dotnet test tests/Program.Tests.csproj --no-build
