#!/usr/bin/env bash
# Installs what a fresh Debian machine lacks to build, start and test the program.
set -e
SUDO=""; [ "$(id -u)" = 0 ] || SUDO=sudo
$SUDO apt-get update
DEBIAN_FRONTEND=noninteractive $SUDO apt-get install -y mono-complete xvfb xauth socat cups gcc iputils-ping
