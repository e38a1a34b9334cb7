#!/usr/bin/env bash
# Prepares this machine for the Outside stand-in (run as root; safe to run again):
#   1. makes a CA and a server certificate for the stand-in's host names with openssl
#      (into the folder given, default stubs/Outside/.certs: ca.crt, ca.key, server.pfx with an empty password);
#   2. trusts the CA system-wide (update-ca-certificates), and in Mono's store (cert-sync) when Mono is here;
#   3. maps the host names to 127.0.0.1 in /etc/hosts — the setting that points the code at this machine;
#   4. makes the merchant's client certificate that the Pay calls with a certificate send (red packets,
#      coupons): apiclient_cert.p12, password = the merchant id in data.json, in the PKCS#12 form Mono reads.
# Usage: bash stubs/Outside/setup.sh [certs-folder]
set -euo pipefail

here="$(cd "$(dirname "${BASH_SOURCE[0]}")" && pwd)"
certs="${1:-$here/.certs}"
mkdir -p "$certs"
certs="$(cd "$certs" && pwd)"

# Served over HTTPS (the certificate's names) and mapped in /etc/hosts (all of them).
tls_hosts="api.weixin.qq.com file.api.weixin.qq.com api.mch.weixin.qq.com mp.weixin.qq.com open.weixin.qq.com"
all_hosts="$tls_hosts int.dpool.sina.com.cn city.ip138.com"

# 1. CA and server certificate
if [ ! -s "$certs/ca.key" ] || [ ! -s "$certs/ca.crt" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 \
    -keyout "$certs/ca.key" -out "$certs/ca.crt" -subj "/CN=Outside stand-in test CA" \
    -addext "basicConstraints=critical,CA:TRUE" -addext "keyUsage=critical,keyCertSign,cRLSign" 2>/dev/null
  rm -f "$certs/server.pfx"
fi
sans="$(for h in $tls_hosts; do printf 'DNS:%s,' "$h"; done)"
sans="${sans%,}"
if [ ! -s "$certs/server.pfx" ] || [ "$(cat "$certs/server.sans" 2>/dev/null)" != "$sans" ]; then
  openssl req -new -newkey rsa:2048 -nodes -sha256 -keyout "$certs/server.key" -out "$certs/server.csr" \
    -subj "/CN=api.weixin.qq.com" 2>/dev/null
  printf 'subjectAltName=%s\nbasicConstraints=CA:FALSE\nkeyUsage=critical,digitalSignature,keyEncipherment\nextendedKeyUsage=serverAuth\n' \
    "$sans" > "$certs/server.ext"
  openssl x509 -req -in "$certs/server.csr" -CA "$certs/ca.crt" -CAkey "$certs/ca.key" -CAcreateserial \
    -days 825 -sha256 -extfile "$certs/server.ext" -out "$certs/server.crt" 2>/dev/null
  openssl pkcs12 -export -inkey "$certs/server.key" -in "$certs/server.crt" -certfile "$certs/ca.crt" \
    -out "$certs/server.pfx" -passout pass:
  echo "$sans" > "$certs/server.sans"
  rm -f "$certs/server.csr" "$certs/server.ext"
fi
mch_id=1490000101
if [ ! -s "$certs/apiclient_cert.p12" ]; then
  openssl req -x509 -newkey rsa:2048 -nodes -sha256 -days 3650 -keyout "$certs/apiclient.key" -out "$certs/apiclient.crt" \
    -subj "/CN=$mch_id/O=WeChat Pay merchant" 2>/dev/null
  openssl pkcs12 -export -inkey "$certs/apiclient.key" -in "$certs/apiclient.crt" -out "$certs/apiclient_cert.p12" \
    -passout pass:$mch_id -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1
  rm -f "$certs/apiclient.key" "$certs/apiclient.crt"
fi
echo "certificates: $certs (server.pfx, ca.crt, apiclient_cert.p12)"

# 2. Trust the CA. With ca-certificates-mono installed, update-ca-certificates' hook also runs cert-sync;
#    cert-sync is run here as well so Mono's store is right even when the hook did not run.
trusted=/usr/local/share/ca-certificates/outside-standin-ca.crt
if ! cmp -s "$certs/ca.crt" "$trusted"; then
  mkdir -p /usr/local/share/ca-certificates
  cp "$certs/ca.crt" "$trusted"
  update-ca-certificates >/dev/null
fi
if command -v cert-sync >/dev/null 2>&1; then
  cert-sync --quiet /etc/ssl/certs/ca-certificates.crt >/dev/null
fi
echo "trusted: $trusted"

# 3. Host names -> 127.0.0.1 (appended only when a name has no 127.0.0.1 line yet)
for h in $all_hosts; do
  if ! awk -v h="$h" '$1=="127.0.0.1" { for (i = 2; i <= NF; i++) if ($i == h) found = 1 } END { exit !found }' /etc/hosts; then
    echo "127.0.0.1 $h" >> /etc/hosts
  fi
done
echo "/etc/hosts: $all_hosts -> 127.0.0.1"
