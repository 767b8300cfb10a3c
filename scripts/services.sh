#!/usr/bin/env bash
# Starts the services the data layer needs, on 127.0.0.1 only, and returns once both answer:
#   - MariaDB (Debian's mariadb-server) with its own data folder, the MC_DB schema (db/schema.sql),
#     the account of the connection string and the user that login needs;
#   - an FTP file server (Debian's python3-pyftpdlib) serving a folder, for ResourceProvider.
# Safe to run again: whatever is already set up or running is left as it is.
# Settings (environment, defaults in brackets); the App.config files point at the same values:
#   MC_SERVICES_DIR [${TMPDIR:-/tmp}/mc-services]  data folder, FTP folder, sockets and logs
#   MC_DB_PORT [3307]  MC_DB_USER [mc]  MC_DB_PASSWORD [mc]
#   MC_FTP_PORT [2121]  MC_FTP_USER [mc]  MC_FTP_PASSWORD [mc]
#   MC_LOGIN [admin]  MC_LOGIN_PASSWORD [admin]   the seeded User row (MethodicConstructor, Admin)
# Stop: bash scripts/services.sh stop
set -euo pipefail

ROOT="$(cd "$(dirname "${BASH_SOURCE[0]}")/.." && pwd)"
DIR="${MC_SERVICES_DIR:-${TMPDIR:-/tmp}/mc-services}"
DB_PORT="${MC_DB_PORT:-3307}"
DB_USER="${MC_DB_USER:-mc}"
DB_PASSWORD="${MC_DB_PASSWORD:-mc}"
FTP_PORT="${MC_FTP_PORT:-2121}"
FTP_USER="${MC_FTP_USER:-mc}"
FTP_PASSWORD="${MC_FTP_PASSWORD:-mc}"
LOGIN="${MC_LOGIN:-admin}"
LOGIN_PASSWORD="${MC_LOGIN_PASSWORD:-admin}"

DATADIR="$DIR/mariadb"
SOCKET="$DIR/mariadb.sock"
FTPDIR="$DIR/ftp"
OS_USER="$(id -un)"

sql_quote() { printf "%s" "$1" | sed "s/'/''/g"; }
db() { mariadb --no-defaults --protocol=socket --socket="$SOCKET" -uroot "$@"; }
db_alive() { mariadb-admin --no-defaults --protocol=socket --socket="$SOCKET" -uroot ping >/dev/null 2>&1; }
port_open() { (exec 3<>"/dev/tcp/127.0.0.1/$1") 2>/dev/null; }

# One run at a time (test runs of several projects may call this script together).
mkdir -p "$DIR"
exec 9>"$DIR/services.lock"
flock 9

if [ "${1:-}" = "stop" ]; then
    for f in "$DIR/ftp.pid" "$DIR/mariadb.pid"; do
        if [ -f "$f" ] && kill -0 "$(cat "$f")" 2>/dev/null; then kill "$(cat "$f")"; fi
        rm -f "$f"
    done
    exit 0
fi

for tool in mariadbd mariadb-install-db mariadb mariadb-admin; do
    command -v "$tool" >/dev/null || [ -x "/usr/sbin/$tool" ] || { echo "services.sh: $tool missing (apt-get install mariadb-server mariadb-client)" >&2; exit 1; }
done
/usr/bin/python3 -c 'import pyftpdlib' 2>/dev/null || { echo "services.sh: pyftpdlib missing (apt-get install python3-pyftpdlib)" >&2; exit 1; }
MARIADBD="$(command -v mariadbd || echo /usr/sbin/mariadbd)"

mkdir -p "$FTPDIR"

# --- MariaDB -------------------------------------------------------------------------------------
if [ ! -d "$DATADIR/mysql" ]; then
    rm -rf "$DATADIR"
    mariadb-install-db --no-defaults --datadir="$DATADIR" --user="$OS_USER" \
        --auth-root-authentication-method=normal --skip-test-db >"$DIR/mariadb-install.log" 2>&1 \
        || { cat "$DIR/mariadb-install.log" >&2; exit 1; }
fi
if ! db_alive; then
    setsid nohup "$MARIADBD" --no-defaults --datadir="$DATADIR" --socket="$SOCKET" \
        --pid-file="$DIR/mariadb.pid" --port="$DB_PORT" --bind-address=127.0.0.1 \
        --user="$OS_USER" --character-set-server=utf8mb4 --collation-server=utf8mb4_general_ci \
        --log-error="$DIR/mariadb.log" </dev/null >/dev/null 2>&1 9>&- &
    for _ in $(seq 1 120); do db_alive && break; sleep 0.5; done
    db_alive || { echo "services.sh: MariaDB did not start, see $DIR/mariadb.log" >&2; tail -20 "$DIR/mariadb.log" >&2 || true; exit 1; }
fi

db <"$ROOT/db/schema.sql"
U="$(sql_quote "$DB_USER")"; P="$(sql_quote "$DB_PASSWORD")"
L="$(sql_quote "$LOGIN")"; LP="$(sql_quote "$LOGIN_PASSWORD")"
db <<SQL
CREATE USER IF NOT EXISTS '$U'@'127.0.0.1' IDENTIFIED BY '$P';
CREATE USER IF NOT EXISTS '$U'@'localhost' IDENTIFIED BY '$P';
ALTER USER '$U'@'127.0.0.1' IDENTIFIED BY '$P';
ALTER USER '$U'@'localhost' IDENTIFIED BY '$P';
GRANT ALL PRIVILEGES ON \`MC_DB\`.* TO '$U'@'127.0.0.1';
GRANT ALL PRIVILEGES ON \`MC_DB\`.* TO '$U'@'localhost';
FLUSH PRIVILEGES;
-- The login of the MethodicConstructor program (UserSystem 0), with administrator rights (1).
INSERT INTO \`MC_DB\`.\`User\` (\`Name\`, \`Surname\`, \`Initial\`, \`Login\`, \`Password\`, \`Rights\`, \`UserSystem\`)
SELECT 'Администратор', '', '', '$L', '$LP', 1, 0 FROM DUAL
WHERE NOT EXISTS (SELECT 1 FROM \`MC_DB\`.\`User\` WHERE \`Login\` = '$L' AND \`UserSystem\` = 0);
SQL

# --- FTP file server ----------------------------------------------------------------------------
if ! { [ -f "$DIR/ftp.pid" ] && kill -0 "$(cat "$DIR/ftp.pid")" 2>/dev/null && port_open "$FTP_PORT"; }; then
    setsid nohup /usr/bin/python3 -m pyftpdlib -i 127.0.0.1 -p "$FTP_PORT" -w -d "$FTPDIR" \
        -u "$FTP_USER" -P "$FTP_PASSWORD" </dev/null >"$DIR/ftp.log" 2>&1 9>&- &
    echo $! >"$DIR/ftp.pid"
    for _ in $(seq 1 60); do port_open "$FTP_PORT" && break; sleep 0.5; done
    port_open "$FTP_PORT" || { echo "services.sh: FTP server did not start, see $DIR/ftp.log" >&2; cat "$DIR/ftp.log" >&2; exit 1; }
fi

echo "services.sh: MariaDB on 127.0.0.1:$DB_PORT (MC_DB, user $DB_USER), FTP on 127.0.0.1:$FTP_PORT ($FTPDIR), login $LOGIN"
