#!/usr/bin/env bash
# Compila o site e o serve em http://127.0.0.1:8080 (nginx na frente do fastcgi-mono-server4), com o
# servidor SMTP (e-mails em App_Data/mail/new) e o substituto do reCAPTCHA de stubs/. Ctrl-C para tudo.
set -e
cd "$(dirname "$0")"
dotnet build Web.csproj -nologo -v q
run=$PWD/obj/nginx
mkdir -p $run
secret=$(sed -n 's/.*"secretKey" value="\([^"]*\)".*/\1/p' Web.config)
for f in nginx.conf stubs/recaptcha.conf; do
    sed "s|@ROOT@|$PWD|g; s|@RUN@|$run|g; s|@SECRET@|$secret|g" $f > $run/${f##*/}
done
trap 'exit' INT TERM
trap 'kill $(jobs -p) 2>/dev/null' EXIT
/usr/bin/python3 -m aiosmtpd -n -l 127.0.0.1:2525 -c aiosmtpd.handlers.Mailbox App_Data/mail &
fastcgi-mono-server4 /applications=/:$PWD /socket=tcp:127.0.0.1:9000 &
nginx -c $run/nginx.conf &
echo "Site: http://127.0.0.1:8080 (Ctrl-C para parar)"
wait
