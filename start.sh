#!/usr/bin/env bash
# Builds the site and the SQL Server stand-in, starts the stand-in with the sample data,
# fastcgi-mono-server4 and nginx on 127.0.0.1, and prints the page's address.
set -e
cd "$(dirname "$0")"
dotnet build src/BusMapProject.csproj
dotnet build stubs/SqlServerStub/SqlServerStub.csproj
pkill -f 'SqlServerStub.exe|fastcgi-mono-server4' || true
[ -f /tmp/busmap/nginx.pid ] && nginx -p /tmp/busmap -c "$PWD/nginx.conf" -s stop || true
mkdir -p /tmp/busmap
ln -sfn "$PWD/src" /tmp/busmap/site
nohup mono stubs/SqlServerStub/bin/Debug/net48/SqlServerStub.exe src/App_Data/BusMap.sql stubs/sample-data.sql 14330 > /tmp/busmap/stub.log 2>&1 &
nohup fastcgi-mono-server4 /applications=/:/tmp/busmap/site /socket=tcp:127.0.0.1:9000 > /tmp/busmap/fastcgi.log 2>&1 &
nginx -p /tmp/busmap -c "$PWD/nginx.conf"
sleep 2
echo "BusMap: http://127.0.0.1:8080/"
