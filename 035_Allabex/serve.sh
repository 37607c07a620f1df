#!/usr/bin/env bash
# Starts the web application (035): PostgreSQL with the schema and seed of Allabex.Core (the database
# "allabex" made anew at each start; one user admin/admin, no licence), fastcgi-mono-server4 on
# 127.0.0.1:9091 serving 035_Allabex/web/, and nginx on 127.0.0.1:8080 in front of it.
# Run from anywhere after the build; stops both servers on exit (Ctrl-C).
# ALLABEX_WEBROOT and ALLABEX_RUN serve another web root without the database (the vendor example).
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
root=$(cd "$here/.." && pwd)
webroot=${ALLABEX_WEBROOT:-$here/web}
run=${ALLABEX_RUN:-$root/run/web}
port=${ALLABEX_WEB_PORT:-8080}
fcgi=${ALLABEX_FCGI_PORT:-9091}
export MONO_IOMAP=all
mkdir -p "$run"

# PostgreSQL: role allabex (as in test.sh) and the database allabex with the schema and seed.
if [ -z "${ALLABEX_WEBROOT:-}" ]; then
ver=$(ls /etc/postgresql | sort -n | tail -1)
pg_ctlcluster "$ver" main start 2>/dev/null || true
for i in $(seq 1 30); do pg_isready -q -h 127.0.0.1 && break; sleep 1; done
su postgres -c "psql -q -tc \"SELECT 1 FROM pg_roles WHERE rolname='allabex'\" | grep -q 1 || psql -q -c \"CREATE ROLE allabex SUPERUSER LOGIN PASSWORD 'allabex'\""
export PGPASSWORD=allabex
psql -q -h 127.0.0.1 -U allabex -d postgres -c "DROP DATABASE IF EXISTS allabex WITH (FORCE)"
psql -q -h 127.0.0.1 -U allabex -d postgres -c "CREATE DATABASE allabex ENCODING 'UTF8' TEMPLATE template0"
psql -q -h 127.0.0.1 -U allabex -d allabex -v ON_ERROR_STOP=1 -f "$root/Allabex.Core/Data/schema.sql" >/dev/null
fi

# nginx in front of the FastCGI server; every temp path under the run folder.
mkdir -p "$run/nginx"
cat > "$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 256; }
http {
  access_log $run/nginx-access.log;
  client_body_temp_path $run/nginx/client;
  proxy_temp_path $run/nginx/proxy;
  fastcgi_temp_path $run/nginx/fastcgi;
  uwsgi_temp_path $run/nginx/uwsgi;
  scgi_temp_path $run/nginx/scgi;
  client_max_body_size 64m;
  server {
    listen 127.0.0.1:$port;
    root $webroot;
    location = / { return 302 /Default.aspx; }
    location / {
      include /etc/nginx/fastcgi_params;
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
      fastcgi_param PATH_INFO "";
      fastcgi_pass 127.0.0.1:$fcgi;
    }
  }
}
CONF

rm -rf "$webroot/temp/static"   # scripts cached by WebResourceHelper from the previous build
fastcgi-mono-server4 --applications=/:"$webroot" --socket=tcp:127.0.0.1:$fcgi \
  --logfile="$run/fastcgi.log" >"$run/fastcgi.out" 2>&1 &
fcgi_pid=$!
nginx -c "$run/nginx.conf"
trap 'kill $fcgi_pid 2>/dev/null; nginx -c "$run/nginx.conf" -s stop 2>/dev/null' EXIT
echo "Allabex web: http://127.0.0.1:$port/ ($webroot)"
wait $fcgi_pid
