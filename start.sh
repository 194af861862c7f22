#!/bin/bash
# Starts the SQL Server stand-in (db/schema.sql and any .sql files given), the web host and nginx
# in the background, writes their process ids to run.pids and returns once the service answers.
cd "$(dirname "$0")"
python3 stubs/sqlserver.py 1433 db/schema.sql "$@" & echo $! > run.pids
fastcgi-mono-server4 /applications=/:"$PWD/src" /socket=tcp:127.0.0.1:9000 & echo $! >> run.pids
nginx -p "$PWD" -c nginx.conf -g 'daemon off;' & echo $! >> run.pids
for i in $(seq 120)
do
	curl -sf -d userphone= http://127.0.0.1:8080/DataHelpService.asmx/ExitsUserPhone > /dev/null && exit 0
	sleep 1
done
exit 1
