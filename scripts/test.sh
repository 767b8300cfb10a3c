#!/usr/bin/env bash
# Builds every project of Backend.sln and runs all tests (under Mono for net48).
# The services the data tests need (MariaDB, the FTP file server) are started first by scripts/services.sh.
set -euo pipefail
cd "$(dirname "$0")/.."
export MONO_IOMAP=all
if [ -f scripts/services.sh ]; then
    bash scripts/services.sh
fi
dotnet build Backend.sln -nologo -v q
# One test project at a time: the data tests of several projects share the database.
log="$(mktemp)"
dotnet test Backend.sln --no-build -nologo -m:1 | tee "$log"
grep -oE 'Failed: +[0-9]+, Passed: +[0-9]+' "$log" | awk '{ f += $2; p += $4 } END { printf "%d passed, %d failed\n", p, f }'
rm -f "$log"
