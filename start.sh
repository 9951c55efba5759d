#!/bin/bash
# Builds the report viewer and serves it on 127.0.0.1:${PORT:-8080}.
set -e
cd "$(dirname "$0")/ValleTra.ReportViewerConnector"
dotnet build -v q
[ -f App_Data/ValleTra.db ] || sqlite3 App_Data/ValleTra.db < App_Data/schema.sql
PORT=${PORT:-8080}
cat > obj/nginx.conf <<CONF
daemon off;
pid $PWD/obj/nginx.pid;
events {}
http {
	server {
		listen 127.0.0.1:$PORT;
		root .;
		location / { include /etc/nginx/fastcgi.conf; fastcgi_param PATH_INFO ""; fastcgi_pass 127.0.0.1:$((PORT + 1)); }
	}
}
CONF
fastcgi-mono-server4 /applications=/:$PWD /socket=tcp:127.0.0.1:$((PORT + 1)) &
trap "kill $!" EXIT
nginx -p "$PWD" -c obj/nginx.conf
