#!/usr/bin/env bash
# Replacement for portal.example, CalnoZo's own server, which can't be had here. Run as root:
#   stubs/portal/serve.sh VERSION INSTALLER
# Maps portal.example to this machine in /etc/hosts, makes a local CA and a certificate for portal.example
# once and trusts it (Mono's store follows through ca-certificates-mono), then serves /tmp/calnozo-portal
# over HTTPS on port 443: the chat page at /chat/, the installer at /download/CalnoZo-Setup.exe and the
# update manifest at /app/update.json, written from that installer with the version given.
set -euo pipefail
version=$1 installer=$2
here=$(cd "$(dirname "$0")" && pwd)
root=/tmp/calnozo-portal keys=/var/lib/calnozo-portal

mkdir -p "$root/chat" "$root/app" "$root/download"
cp "$here/chat.html" "$root/chat/index.html"
cp "$installer" "$root/download/CalnoZo-Setup.exe"
sha=$(sha256sum "$root/download/CalnoZo-Setup.exe" | cut -d' ' -f1)
printf '{"version":"%s","url":"https://portal.example/download/CalnoZo-Setup.exe","sha256":"%s"}\n' "$version" "$sha" > "$root/app/update.json"

grep -q ' portal\.example$' /etc/hosts || echo "127.0.0.1 portal.example" >> /etc/hosts
if [ ! -f "$keys/portal.pem" ]; then
  mkdir -p "$keys" && cd "$keys"
  openssl req -x509 -newkey rsa:2048 -nodes -days 3650 -subj "/CN=CalnoZo portal replacement CA" \
    -addext basicConstraints=critical,CA:TRUE -addext keyUsage=critical,keyCertSign -keyout ca.key -out ca.crt
  openssl req -newkey rsa:2048 -nodes -subj /CN=portal.example -keyout portal.key -out portal.csr
  openssl x509 -req -in portal.csr -CA ca.crt -CAkey ca.key -CAcreateserial -days 825 -out portal.crt \
    -extfile <(printf 'subjectAltName=DNS:portal.example\nextendedKeyUsage=serverAuth')
  cat portal.crt portal.key > portal.pem
  cp ca.crt /usr/local/share/ca-certificates/calnozo-portal.crt
  update-ca-certificates
fi

pkill -f "python3 - $root " && sleep 0.5
nohup python3 - "$root" "$keys/portal.pem" > "$keys/server.log" 2>&1 <<'PY' &
import functools, http.server, ssl, sys
root, pem = sys.argv[1:3]
server = http.server.ThreadingHTTPServer(("127.0.0.1", 443), functools.partial(http.server.SimpleHTTPRequestHandler, directory=root))
context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
context.load_cert_chain(pem)
server.socket = context.wrap_socket(server.socket, server_side=True)
server.serve_forever()
PY
for _ in $(seq 50); do curl -sf https://portal.example/chat/ > /dev/null && exit 0; sleep 0.2; done
echo "portal.example replacement did not start; see $keys/server.log" >&2; exit 1
