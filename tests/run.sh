#!/bin/sh
# Installs what is missing on a fresh machine (Debian's mono-devel), builds and runs every test.
set -e
cd "$(dirname "$0")"
if ! command -v mono >/dev/null || ! command -v certmgr >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel
fi
dotnet test
