#!/usr/bin/env bash
# Builds the solution, starts PostgreSQL with the update program's database and runs the tests
# (as root: the small drive of stubs/drive.sh is loop-mounted).
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all PATH="$PWD/stubs:$PATH"
bash PrilaVo.corelib/database.sh
dotnet test PrilaVo.sln
