#!/usr/bin/env bash
# Serves the control vendor's example page (004_Infragistics/example) after the build:
# fastcgi-mono-server4 on 127.0.0.1:${ALLABEX_FCGI_PORT:-9092} behind nginx on
# http://127.0.0.1:${ALLABEX_WEB_PORT:-8090}/ (no database); stops both on exit (Ctrl-C).
set -euo pipefail
webroot=$(cd "$(dirname "$0")" && pwd)
run="$(cd "$webroot/../.." && pwd)/run/vendor"
port=${ALLABEX_WEB_PORT:-8090}
fcgi=${ALLABEX_FCGI_PORT:-9092}
export MONO_IOMAP=all
mkdir -p "$run/nginx"
cat > "$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log $run/nginx-access.log;
  client_body_temp_path $run/nginx/client;
  proxy_temp_path $run/nginx/proxy;
  fastcgi_temp_path $run/nginx/fastcgi;
  uwsgi_temp_path $run/nginx/uwsgi;
  scgi_temp_path $run/nginx/scgi;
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
fastcgi-mono-server4 --applications=/:"$webroot" --socket=tcp:127.0.0.1:$fcgi \
  --logfile="$run/fastcgi.log" >"$run/fastcgi.out" 2>&1 &
fcgi_pid=$!
nginx -c "$run/nginx.conf"
trap 'kill $fcgi_pid 2>/dev/null; nginx -c "$run/nginx.conf" -s stop 2>/dev/null' EXIT
echo "Example page: http://127.0.0.1:$port/"
wait $fcgi_pid
