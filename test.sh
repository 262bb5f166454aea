#!/usr/bin/env bash
# Builds everything and runs the tests under an X display (Windows Forms needs one).
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
xvfb-run -a dotnet test TicketPrinter.slnx
