#!/bin/sh
# Makes the test certificates in this folder (password 1234): e-CNPJ and e-CPF from an ICP-Brasil test
# authority, valid for decades; an expired e-CNPJ; an e-CNPJ from an authority that is not ICP-Brasil; an
# e-CNPJ from an authority named ICP-Brasil that no one trusts. The tests trust the test authority through
# its certificate and empty revocation list, ac-teste.cer and ac-teste.crl.
set -e
cd "$(dirname "$0")"
t=$(mktemp -d)
trap 'rm -rf "$t"' EXIT
: > "$t/index.txt"
cat > "$t/ca.cnf" <<FIM
[ca]
default_ca = ac
[ac]
database = $t/index.txt
new_certs_dir = $t
serial = $t/serial
default_md = sha256
policy = livre
crl_extensions = lista
unique_subject = no
[livre]
commonName = supplied
organizationName = optional
countryName = optional
[lista]
authorityKeyIdentifier = keyid:always
[ecnpj]
keyUsage = critical, digitalSignature, nonRepudiation, keyEncipherment
subjectAltName = otherName:2.16.76.1.3.3;OCTETSTRING:11222333000181, otherName:2.16.76.1.3.4;OCTETSTRING:0101198012345678909000000000000000000000000000SSPES
[ecpf]
keyUsage = critical, digitalSignature, nonRepudiation, keyEncipherment
subjectAltName = otherName:2.16.76.1.3.1;OCTETSTRING:0101198012345678909000000000000000000000000000SSPES
FIM
echo 01 > "$t/serial"
ac() { # ac NAME ORG
  openssl req -x509 -newkey rsa:2048 -nodes -keyout "$t/$1.key" -out "$t/$1.crt" -days 18250 -subj "/C=BR/O=$2/CN=AC $1"
}
certificado() { # certificado FILE CA EXTENSIONS SUBJECT VALIDITY...
  f=$1 a=$2 e=$3 s=$4
  shift 4
  openssl req -new -newkey rsa:2048 -nodes -keyout "$t/$f.key" -out "$t/$f.csr" -subj "$s"
  openssl ca -batch -notext -config "$t/ca.cnf" -cert "$t/$a.crt" -keyfile "$t/$a.key" -extensions "$e" -in "$t/$f.csr" -out "$t/$f.crt" "$@"
  openssl pkcs12 -export -inkey "$t/$f.key" -in "$t/$f.crt" -name "$f" -passout pass:1234 \
    -keypbe PBE-SHA1-3DES -certpbe PBE-SHA1-3DES -macalg sha1 -out "$f.pfx"
}
ac TESTE ICP-Brasil
ac OUTRA "Outra AC"
ac FALSA ICP-Brasil
certificado ecnpj TESTE ecnpj "/C=BR/O=ICP-Brasil/CN=EMPRESA TESTE LTDA:11222333000181" -days 18250
certificado ecpf TESTE ecpf "/C=BR/O=ICP-Brasil/CN=FULANO DE TAL:12345678909" -days 18250
certificado expirado TESTE ecnpj "/C=BR/O=ICP-Brasil/CN=EMPRESA TESTE LTDA:11222333000181" -startdate 20000101000000Z -enddate 20010101000000Z
certificado outra OUTRA ecnpj "/C=BR/O=Outra/CN=EMPRESA TESTE LTDA:11222333000181" -days 18250
certificado falsa FALSA ecnpj "/C=BR/O=ICP-Brasil/CN=EMPRESA TESTE LTDA:11222333000181" -days 18250
openssl x509 -in "$t/TESTE.crt" -outform DER -out ac-teste.cer
openssl ca -gencrl -config "$t/ca.cnf" -cert "$t/TESTE.crt" -keyfile "$t/TESTE.key" -crldays 18250 | openssl crl -outform DER -out ac-teste.crl
