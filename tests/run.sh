#!/bin/sh
# Installs what is missing on a fresh machine (Debian's mono-devel and samba), has Mono trust the test
# certificate authority, starts the Samba domain, builds and runs every test under Mono, and stops the domain.
set -e
cd "$(dirname "$0")/.."
if ! command -v certmgr >/dev/null || ! command -v samba >/dev/null; then
  apt-get update
  DEBIAN_FRONTEND=noninteractive apt-get install -y mono-devel samba
fi
certmgr -add -c Trust tests/certs/ac-teste.cer >/dev/null
certmgr -add -crl CA tests/certs/ac-teste.crl >/dev/null
bash stubs/dominio.sh start
trap 'bash stubs/dominio.sh stop' EXIT
dotnet build example
dotnet test tests
