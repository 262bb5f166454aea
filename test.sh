#!/usr/bin/env bash
# Builds everything and runs the tests under an X display (Windows Forms needs one).
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
# TPSettings.xml lies in the parent of the settings folder: the tests keep theirs apart.
export XDG_CONFIG_HOME="$(mktemp -d)/config"
mkdir -p "$XDG_CONFIG_HOME"
dotnet build TicketPrinter.slnx
# The stand-ins of the printer and of Windows; COM1 appears in the tests' working folder.
source stubs/standins.sh
TESTDIR="$PWD/tests/TicketPrinter.Tests/bin/Debug/net48"
standins_start "$TESTDIR"
sqlserver_start 14330 "$(mktemp -d)/albedex.db"
export ALBEDEX_SQL="Server=127.0.0.1,14330;User Id=sa;Password=any;Encrypt=false"
trap standins_stop EXIT
xvfb-run -a dotnet test TicketPrinter.slnx --no-build
