#!/usr/bin/env bash
# Loads db/ into MariaDB (re-runnable):
#  1. every folder db/<NAME>/ that is neither db/accounts/ nor an account's own folder:
#     CREATE DATABASE <NAME>, then its tables/*.sql (one file a table), then its *.sql, sorted;
#  2. every account database named in db/accounts.txt (one a line, # comments):
#     CREATE DATABASE, db/accounts/*.sql, then db/<ACCOUNT>/*.sql if that folder exists.
# The scripts must be re-runnable (CREATE TABLE IF NOT EXISTS, DROP PROCEDURE IF EXISTS,
# INSERT IGNORE). Connects as wms/wms to 127.0.0.1:3306 unless MARIADB_CMD gives another client command.
set -euo pipefail
export LC_ALL=C
cd "$(dirname "${BASH_SOURCE[0]}")"
read -r -a MYSQL <<< "${MARIADB_CMD:-mariadb --protocol=TCP -h 127.0.0.1 -P 3306 -u wms -pwms}"
MYSQL+=(--default-character-set=utf8mb4 --batch --abort-source-on-error)

mapfile -t ACCOUNTS < <(sed -e 's/#.*//' -e 's/[[:space:]]//g' accounts.txt 2>/dev/null | grep -v '^$' || true)

create_db() {
  "${MYSQL[@]}" -e "CREATE DATABASE IF NOT EXISTS \`$1\` CHARACTER SET utf8mb4 COLLATE utf8mb4_general_ci"
}
apply_dir() { # database folder: its scripts in one client session (an error names the file)
  local f list=()
  for f in "$2"/tables/*.sql "$2"/*.sql; do
    [ -f "$f" ] && list+=("source $f")
  done
  [ ${#list[@]} -gt 0 ] || return 0
  echo "load.sh: $1 < db/$2 (${#list[@]} scripts)"
  printf '%s\n' "${list[@]}" | "${MYSQL[@]}" "$1" || { echo "load.sh: FAILED applying db/$2 to $1" >&2; exit 1; }
}
is_account() { local a; for a in "${ACCOUNTS[@]}"; do [ "${a^^}" = "${1^^}" ] && return 0; done; return 1; }

for d in */; do
  name=${d%/}
  [ "$name" = accounts ] && continue
  is_account "$name" && continue
  create_db "$name"
  apply_dir "$name" "$name"
done
for acc in "${ACCOUNTS[@]}"; do
  create_db "$acc"
  apply_dir "$acc" accounts
  if [ -d "$acc" ]; then apply_dir "$acc" "$acc"; fi
done
echo "load.sh: done"
