#!/usr/bin/env bash
# Starts the web application (001_velsaVex/src/velsaVex) on 127.0.0.1: Mono's FastCGI server
# behind nginx. Build first with `dotnet build velsaVex.sln`. Ctrl+C (or SIGTERM) stops both.
# PORT (default 8080) is the HTTP port, FCGI_PORT (default 9001) the FastCGI one.
set -euo pipefail
root=$(cd "$(dirname "$0")" && pwd)
app="$root/001_velsaVex/src/velsaVex"
port=${PORT:-8080}
fcgi=${FCGI_PORT:-9001}
run=$(mktemp -d /tmp/velsavex-web.XXXXXX)
export MONO_IOMAP=all

cat > "$run/nginx.conf" <<CONF
worker_processes 1;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events { worker_connections 64; }
http {
  access_log $run/nginx-access.log;
  client_body_temp_path $run/body;
  fastcgi_temp_path $run/fastcgi;
  proxy_temp_path $run/proxy;
  uwsgi_temp_path $run/uwsgi;
  scgi_temp_path $run/scgi;
  client_max_body_size 100m;
  server {
    listen 127.0.0.1:$port;
    root $app;
    location / {
      fastcgi_pass 127.0.0.1:$fcgi;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF

fastcgi-mono-server4 /applications=/:"$app" /socket=tcp:127.0.0.1:$fcgi /printlog=False > "$run/fastcgi.log" 2>&1 &
fpid=$!
nginx -c "$run/nginx.conf" -g 'daemon off;' &
npid=$!
stop() { kill "$npid" "$fpid" 2>/dev/null || true; wait 2>/dev/null || true; rm -rf "$run"; }
trap stop EXIT INT TERM
echo "velsaVex: http://127.0.0.1:$port/ (logs in $run)"
wait -n "$fpid" "$npid"
