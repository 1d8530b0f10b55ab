#!/usr/bin/env bash
# Starts Unity_MVC6: fastcgi-mono-server4 behind nginx on http://127.0.0.1:$PORT/ (default 8080; FCGI_PORT
# default 9000). Ctrl+C or SIGTERM stops both. RUN_DIR holds nginx's files (default .run/); UNITY_DATA_DIRECTORY,
# when set, is the folder of the database (default src/App_Data).
set -eu
top=$(cd "$(dirname "$0")/.." && pwd)
app=$top/src
PORT=${PORT:-8080}
FCGI_PORT=${FCGI_PORT:-9000}
run=${RUN_DIR:-$top/.run}
mkdir -p "$run"
if [ ! -f "$app/bin/Unity_MVC6.dll" ] || [ ! -d "$app/node_modules" ]; then
  (cd "$app" && npm ci --no-audit --no-fund && dotnet build Unity_MVC6.csproj)
fi
cat > "$run/nginx.conf" <<CONF
daemon off;
pid $run/nginx.pid;
error_log $run/nginx-error.log;
events {}
http {
  access_log $run/access.log;
  client_body_temp_path $run/body;
  fastcgi_temp_path $run/fcgi-temp;
  proxy_temp_path $run/proxy; uwsgi_temp_path $run/uwsgi; scgi_temp_path $run/scgi;
  server {
    listen 127.0.0.1:$PORT;
    location / {
      root $app;
      fastcgi_pass 127.0.0.1:$FCGI_PORT;
      include /etc/nginx/fastcgi_params;
      fastcgi_param PATH_INFO "";
      fastcgi_param SCRIPT_FILENAME \$document_root\$fastcgi_script_name;
    }
  }
}
CONF
cd "$app"
fastcgi-mono-server4 /applications=/:"$app" /socket=tcp:127.0.0.1:$FCGI_PORT > "$run/fastcgi.log" 2>&1 &
fcgi=$!
nginx -e "$run/nginx-error.log" -c "$run/nginx.conf" &
web=$!
trap 'kill $fcgi $web 2>/dev/null; wait; exit 0' INT TERM
echo "Unity_MVC6 on http://127.0.0.1:$PORT/ (fastcgi PID $fcgi, nginx PID $web)"
wait
