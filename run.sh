#!/usr/bin/env bash
# Builds, starts and stops the back end on this machine (DESIGN.md, "Start and CI").
#   ./run.sh db     MariaDB (data in .run/), db/load.sh, the SQL Server stand-in on 127.0.0.1:1433
#   ./run.sh web    fastcgi-mono-server4 (both apps) behind nginx on 127.0.0.1:8080
#   ./run.sh test   build, db, web, then the tests; the exit code is the tests'
#   ./run.sh start  build, db, web, then print the URLs
#   ./run.sh stop   stop what this script started (pid files in .run/)
# Every start step leaves an already running server alone. Logs: .run/*.log.
set -euo pipefail
ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
RUN="$ROOT/.run"
HOST=127.0.0.1 DB_PORT=${DB_PORT:-3306} TDS_PORT=${TDS_PORT:-1433}
FCGI_PORT=${FCGI_PORT:-9000} WEB_PORT=${WEB_PORT:-8080} SHOP_PORT=8095 SMTP_PORT=2525 PARTNER_PORT=8096 EMAIL_PORT=8097 STAMP_PORT=8098 FTP_PORT=2121
ME="$(id -un)"
cd "$ROOT"
mkdir -p "$RUN"

log() { echo "run.sh: $*"; }
die() { echo "run.sh: $*" >&2; exit 1; }
port_open() { timeout 2 bash -c "exec 3<>/dev/tcp/$HOST/$1" 2>/dev/null; }
pid_alive() { [ -s "$RUN/$1.pid" ] && kill -0 "$(cat "$RUN/$1.pid")" 2>/dev/null; }
wait_port() { # port name pidname [seconds]
  local i
  for ((i = 0; i < ${4:-90}; i++)); do
    port_open "$1" && return 0
    pid_alive "$3" || [ $i -lt 3 ] || die "$2 stopped while starting; see .run/$3.log"
    sleep 1
  done
  die "$2 does not answer on $HOST:$1; see .run/$3.log"
}

build() {
  if [ -f WmsBackend.sln ]; then
    log "building WmsBackend.sln"
    dotnet build WmsBackend.sln -c Release -nologo --disable-build-servers
  else
    log "SKIP build: WmsBackend.sln not there yet"
  fi
}

# --- MariaDB -------------------------------------------------------------------------------
MYCNF="$RUN/my.cnf"
write_mycnf() {
  cat > "$MYCNF" <<EOF
# Written by run.sh. Non-strict sql_mode: like SQL Server, '' given for a number becomes 0.
[mariadbd]
datadir=$RUN/mariadb
socket=$RUN/mariadb.sock
pid-file=$RUN/mariadb.pid
log-error=$RUN/mariadb.log
bind-address=$HOST
port=$DB_PORT
user=$ME
lower_case_table_names=1
character-set-server=utf8mb4
collation-server=utf8mb4_general_ci
sql_mode=NO_ENGINE_SUBSTITUTION
skip-name-resolve
[client]
socket=$RUN/mariadb.sock
EOF
}

start_mariadb() {
  if pid_alive mariadb && port_open $DB_PORT; then
    log "MariaDB already running (pid $(cat "$RUN/mariadb.pid"))"
  elif port_open $DB_PORT; then
    log "a MariaDB already answers on $HOST:$DB_PORT: using it"
  else
    write_mycnf
    if [ ! -d "$RUN/mariadb/mysql" ]; then
      log "initialising MariaDB data in .run/mariadb"
      rm -rf "$RUN/mariadb"
      mariadb-install-db --defaults-file="$MYCNF" --lower-case-table-names=1 --user="$ME" \
        --skip-test-db --auth-root-authentication-method=socket >"$RUN/mariadb-init.log" 2>&1 \
        || { cat "$RUN/mariadb-init.log"; die "mariadb-install-db failed"; }
    fi
    log "starting MariaDB on $HOST:$DB_PORT"
    setsid nohup mariadbd --defaults-file="$MYCNF" --lower-case-table-names=1 </dev/null >>"$RUN/mariadb.log" 2>&1 &
    echo $! > "$RUN/mariadb.pid"
    wait_port $DB_PORT MariaDB mariadb
  fi
  pid_alive mariadb && mariadb --defaults-file="$MYCNF" -u "$ME" -e "
    CREATE USER IF NOT EXISTS 'wms'@'localhost' IDENTIFIED BY 'wms';
    CREATE USER IF NOT EXISTS 'wms'@'127.0.0.1' IDENTIFIED BY 'wms';
    GRANT ALL PRIVILEGES ON *.* TO 'wms'@'localhost' WITH GRANT OPTION;
    GRANT ALL PRIVILEGES ON *.* TO 'wms'@'127.0.0.1' WITH GRANT OPTION;"
  log "loading db/"
  bash db/load.sh >"$RUN/db-load.log" 2>&1 || { cat "$RUN/db-load.log"; die "db/load.sh failed"; }
  log "db/ loaded (.run/db-load.log)"
}

# --- SQL Server stand-in (stubs/SqlServer) ---------------------------------------------------
start_sqlserver() {
  if port_open $TDS_PORT; then log "SQL Server stand-in already answers on $HOST:$TDS_PORT"; return; fi
  if [ ! -f stubs/SqlServer/SqlServer.csproj ]; then log "SKIP: stubs/SqlServer is not there yet"; return; fi
  log "building the SQL Server stand-in"
  dotnet build stubs/SqlServer/SqlServer.csproj -c Release -nologo >"$RUN/sqlserver-build.log" 2>&1 \
    || { tail -n 30 "$RUN/sqlserver-build.log"; die "stubs/SqlServer does not build"; }
  log "starting the SQL Server stand-in on $HOST:$TDS_PORT"
  # working directory .run/, as the web server's: Database Mail reads the files the web app names (c:\tmp\...) there
  (cd "$RUN" && exec setsid nohup dotnet "$ROOT/stubs/SqlServer/bin/Release/net10.0/SqlServer.dll" --port $TDS_PORT \
    --mysql-host $HOST --mysql-port $DB_PORT </dev/null >"$RUN/sqlserver.log" 2>&1) &
  echo $! > "$RUN/sqlserver.pid"
  wait_port $TDS_PORT "SQL Server stand-in" sqlserver
}

# --- the small stand-ins of stubs/ (net10.0 programs): name, pid/log name, label, port, extra arguments
#   Shop: the shop's REST API (Wst_43/44); PartnerGateway: the partner's SOAP gateway (clsMELVIFEN_WS_Interfaz);
#   EmailService: the WCF e-mail service (TalraNo editor, messages in .run/email); Stamping: e-invoice stamping;
#   Smtp: a mail server, each message an .eml file in .run/mail.
start_stub() {
  local stub=$1 id=$2 label=$3 port=$4; shift 4
  if port_open $port; then log "$label already answers on $HOST:$port"; return; fi
  dotnet build stubs/$stub/$stub.csproj -c Release -nologo >"$RUN/$id-build.log" 2>&1 \
    || { tail -n 30 "$RUN/$id-build.log"; die "stubs/$stub does not build"; }
  log "starting the $label on $HOST:$port"
  setsid nohup dotnet stubs/$stub/bin/Release/net10.0/$stub.dll --port $port "$@" </dev/null >"$RUN/$id.log" 2>&1 &
  echo $! > "$RUN/$id.pid"
  wait_port $port "$label" $id
}
start_stubs() {
  start_stub Shop shop "shop stand-in" $SHOP_PORT
  start_stub Smtp smtp "mail stand-in" $SMTP_PORT --dir "$RUN/mail"
  start_stub PartnerGateway partner "partner gateway stand-in" $PARTNER_PORT
  start_stub EmailService email "e-mail service stand-in" $EMAIL_PORT --dir "$RUN/email"
  start_stub Stamping stamping "stamping stand-in" $STAMP_PORT
  start_ftp
}

# --- an FTP server (Debian's python3-pyftpdlib) for ClsUtilities.SendFtpFile ----------------------
start_ftp() {
  if port_open $FTP_PORT; then log "FTP server already answers on $HOST:$FTP_PORT"; return; fi
  mkdir -p "$RUN/ftp/fh_calranex/out/pendiente"
  log "starting the FTP server on $HOST:$FTP_PORT (files in .run/ftp, login wms/wms)"
  setsid nohup /usr/bin/python3 -m pyftpdlib -i $HOST -p $FTP_PORT -w -d "$RUN/ftp" -u wms -P wms </dev/null >"$RUN/ftp.log" 2>&1 &
  echo $! > "$RUN/ftp.pid"
  wait_port $FTP_PORT "FTP server" ftp
}

# --- the fixed Crystal layouts (conf/Web_FHL_Plantillas): the code opens C:\Web_FHL_Plantillas\<name>.rpt, off Windows
#     a plain file of that name in the working folder: the web server's (.run/) and the tests' (their output folder)
put_layouts() {
  local d f
  for d in "$RUN" tests/bin/Release/net48; do
    mkdir -p "$d"
    for f in conf/Web_FHL_Plantillas/*.rpt; do cp "$f" "$d/C:\\Web_FHL_Plantillas\\${f##*/}"; done
  done
}

# --- fastcgi-mono-server4 + nginx ------------------------------------------------------------
start_web() {
  put_layouts
  mkdir -p "$RUN/www" "$RUN/nginx-tmp"
  ln -sfn "$ROOT/004_WMSm" "$RUN/www/wms"
  ln -sfn "$ROOT/002_part" "$RUN/www/ws"
  # jQuery and Bootstrap: Debian's libjs-jquery and libjs-bootstrap4, served by the app as lib/ (git-ignored);
  # copied, not linked: Mono serves a linked file with the length of the link
  mkdir -p 004_WMSm/lib
  cp -rL /usr/share/javascript/jquery /usr/share/javascript/bootstrap4 004_WMSm/lib/
  if port_open $FCGI_PORT; then
    log "fastcgi-mono-server4 already answers on $HOST:$FCGI_PORT"
  else
    log "starting fastcgi-mono-server4 on $HOST:$FCGI_PORT (working directory .run/)"
    # The code's c:\tmp\... paths become files under the working directory (no MONO_IOMAP).
    (cd "$RUN" && exec setsid nohup fastcgi-mono-server4 \
        --applications="/wms:$ROOT/004_WMSm/,/ws:$ROOT/002_part/" \
        --socket="tcp:$HOST:$FCGI_PORT" --logfile="$RUN/fastcgi-server.log" --loglevels=Standard \
        </dev/null >"$RUN/fastcgi.log" 2>&1) &
    echo $! > "$RUN/fastcgi.pid"
    wait_port $FCGI_PORT fastcgi-mono-server4 fastcgi
  fi
  if port_open $WEB_PORT; then
    log "nginx already answers on $HOST:$WEB_PORT"
  else
    sed -e "s|@RUN@|$RUN|g" -e "s|@PORT@|$WEB_PORT|g" -e "s|@FCGI@|$HOST:$FCGI_PORT|g" \
      conf/nginx.conf.in > "$RUN/nginx.conf"
    log "starting nginx on $HOST:$WEB_PORT"
    nginx -e "$RUN/nginx.log" -p "$RUN/" -c "$RUN/nginx.conf" \
      || { tail -n 20 "$RUN/nginx.log"; die "nginx did not start"; }
    wait_port $WEB_PORT nginx nginx 30
  fi
  # ASP.NET compiles each page at its first request: have that done once, one page at a time
  local f
  for f in 004_WMSm/*.aspx 002_part/*.asmx; do
    curl -s -o /dev/null -m 300 "http://$HOST:$WEB_PORT/$([ "${f%%/*}" = 002_part ] && echo ws || echo wms)/${f#*/}" || true
  done
}

print_urls() {
  echo
  echo "  http://$HOST:$WEB_PORT/wms/MELVIFEN_InicioSesionEs.aspx?Per=FH_RENVEVEL"
  echo "  http://$HOST:$WEB_PORT/ws/Wst_02.asmx"
  echo "  (MariaDB $HOST:$DB_PORT, SQL Server stand-in $HOST:$TDS_PORT, login wms/wms; stop: ./run.sh stop)"
}

# --- stop ------------------------------------------------------------------------------------
stop_one() { # pidname label
  if pid_alive "$1"; then
    local pid i
    pid="$(cat "$RUN/$1.pid")"
    log "stopping $2 (pid $pid)"
    kill "$pid" 2>/dev/null || true
    for ((i = 0; i < 60; i++)); do kill -0 "$pid" 2>/dev/null || break; sleep 0.5; done
    if kill -0 "$pid" 2>/dev/null; then log "$2 still running: kill -9"; kill -9 "$pid" 2>/dev/null || true; fi
  fi
  rm -f "$RUN/$1.pid"
}
stop_all() {
  stop_one nginx nginx
  stop_one fastcgi fastcgi-mono-server4
  stop_one ftp "FTP server"
  stop_one stamping "stamping stand-in"
  stop_one email "e-mail service stand-in"
  stop_one partner "partner gateway stand-in"
  stop_one smtp "mail stand-in"
  stop_one shop "shop stand-in"
  stop_one sqlserver "SQL Server stand-in"
  stop_one mariadb MariaDB
}

case "${1:-}" in
  db)    start_mariadb; start_sqlserver ;;
  web)   start_web; print_urls ;;
  test)
    build; start_mariadb; start_sqlserver; start_stubs; start_web
    if [ ! -f tests/Tests.csproj ]; then log "SKIP tests: tests/Tests.csproj not there yet"; exit 0; fi
    set +e
    dotnet test tests/Tests.csproj -c Release --no-build
    rc=$?
    log "tests exit code $rc"
    exit $rc ;;
  start) build; start_mariadb; start_sqlserver; start_stubs; start_web; print_urls ;;
  stop)  stop_all ;;
  *)     sed -n '2,8s/^# \{0,1\}//p' "$0"; exit 2 ;;
esac
