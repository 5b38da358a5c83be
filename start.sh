#!/bin/bash
# Installs what the page needs, loads the database, builds and serves the site (and the loyalty-server
# stand-in under /LIM) with fastcgi-mono-server4 behind nginx on 127.0.0.1:8080. Run as root.
set -e
cd "$(dirname "$0")"
ROOT="$PWD"
if ! which mcs fastcgi-mono-server4 nginx mariadbd >/dev/null; then
    apt-get update
    DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel mono-fastcgi-server4 nginx-light mariadb-server
fi
service mariadb start
mariadb -e "CREATE DATABASE IF NOT EXISTS loyalty CHARACTER SET utf8mb4;
    CREATE USER IF NOT EXISTS 'loyalty'@'127.0.0.1' IDENTIFIED BY 'loyalty';
    GRANT ALL ON loyalty.* TO 'loyalty'@'127.0.0.1';"
mariadb loyalty < db/schema.sql
dotnet build src -c Release
mkdir -p stubs/LIM/bin && cp src/bin/*.dll stubs/LIM/bin/

pkill -f fastcgi-mono-server4 || true
[ -f /tmp/loyalty-nginx.pid ] && nginx -s stop -c /tmp/loyalty-nginx.conf 2>/dev/null || true
sleep 1
cat > /tmp/loyalty-nginx.conf <<CONF
pid /tmp/loyalty-nginx.pid;
events {}
http {
    server {
        listen 127.0.0.1:8080;
        root $ROOT/src;
        include /etc/nginx/fastcgi_params;
        fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
        fastcgi_param PATH_INFO "";
        location /LIM/ { root $ROOT/stubs; fastcgi_pass 127.0.0.1:9000; }
        location / { fastcgi_pass 127.0.0.1:9000; }
    }
}
CONF
nohup fastcgi-mono-server4 --applications=/:"$ROOT/src",/LIM:"$ROOT/stubs/LIM" --socket=tcp:127.0.0.1:9000 > /tmp/loyalty-fastcgi.log 2>&1 &
nginx -c /tmp/loyalty-nginx.conf
URL=http://127.0.0.1:8080/SyncDataToLIM/ApproveLoyaltyMember.aspx
for i in $(seq 60); do case $(curl -s -o /dev/null -w '%{http_code}' $URL) in 000|502) sleep 2;; *) break;; esac; done
echo "$URL"
