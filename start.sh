#!/usr/bin/env bash
# Builds the program and the stand-ins, starts the stand-ins, then the program; stops the
# stand-ins when the program exits.
set -e
cd "$(dirname "$0")"
dotnet build TicketPrinter.slnx
APP="$PWD/TicketPrinter/bin/Debug/net48"
source stubs/standins.sh
standins_start "$APP"
trap standins_stop EXIT
cd "$APP"
MONO_IOMAP=all mono TicketPrinter.exe
