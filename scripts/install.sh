#!/bin/bash
# Installs what the build, the site and the tests need (Debian packages), and prepares the
# outside-services stand-in (certificate, trust, /etc/hosts). Run as root.
set -e
PKGS="mono-complete libgdiplus ca-certificates-mono fonts-dejavu-core mono-fastcgi-server4 nginx-light"
if ! dpkg -s $PKGS >/dev/null 2>&1; then
  apt-get update -q
  DEBIAN_FRONTEND=noninteractive apt-get install -y -q --no-install-recommends $PKGS
fi
bash "$(dirname "$0")/../stubs/Outside/setup.sh"
