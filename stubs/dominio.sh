#!/bin/bash
# Stand-in for the Windows domain SYMELIX: a real Samba AD domain controller (Debian's samba) serving LDAP
# on this machine, with Ad.cs's service account ldap.reader@directory.example and a sample user
# fulano ("Fulano de Tal", password Fulano.123). Run as root:
#   bash stubs/dominio.sh start [DIR]    provisions DIR (once), maps SYMELIX to 127.0.0.1, starts samba
#   bash stubs/dominio.sh stop [DIR]
set -e
dir=$(realpath -m "${2:-/tmp/symelix-dominio}")
conf=$dir/etc/smb.conf
case "$1" in
start)
  if [ ! -f "$conf" ]; then
    samba-tool domain provision --targetdir="$dir" --realm=DIRECTORY.EXAMPLE --domain=SYMELIX \
      --server-role=dc --dns-backend=NONE --adminpass='Admin.Symelix.1' >"$dir.log" 2>&1
    sed -i -e 's/^\tserver services = .*/\tserver services = ldap/' \
      -e 's/^\[global\]$/&\n\tldap server require strong auth = no\n\tinterfaces = lo\n\tbind interfaces only = yes/' "$conf"
    samba-tool domain passwordsettings set --complexity=off -s "$conf" >>"$dir.log" 2>&1
    samba-tool user create ldap.reader '<service-account-password>' -s "$conf" >>"$dir.log" 2>&1
    samba-tool user create fulano Fulano.123 --given-name=Fulano --surname='de Tal' -s "$conf" >>"$dir.log" 2>&1
  fi
  grep -qw SYMELIX /etc/hosts || echo '127.0.0.1 SYMELIX' >>/etc/hosts
  for i in $(seq 60); do
    (exec 3<>/dev/tcp/127.0.0.1/389) 2>/dev/null && exit 0
    if [ "$i" = 1 ]; then
      samba -s "$conf" -i -M single >"$dir/samba.log" 2>&1 &
      echo $! >"$dir/samba.pid"
    fi
    sleep 1
  done
  echo "samba did not answer on port 389: see $dir/samba.log" >&2
  exit 1
  ;;
stop)
  kill "$(cat "$dir/samba.pid")"
  ;;
*)
  echo "usage: $0 start|stop [DIR]" >&2
  exit 2
  ;;
esac
