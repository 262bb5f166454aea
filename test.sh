#!/usr/bin/env bash
# Builds everything and runs the tests under an X display (Windows Forms needs one).
set -e
cd "$(dirname "$0")"
export MONO_IOMAP=all
# TPSettings.xml lies in the parent of the settings folder: the tests keep theirs apart.
export XDG_CONFIG_HOME="$(mktemp -d)/config"
mkdir -p "$XDG_CONFIG_HOME"
xvfb-run -a dotnet test TicketPrinter.slnx
