#!/usr/bin/env bash
# Installs what the build, the tests and the program need on Debian, and sets up the stand-ins:
# PostgreSQL for SQL Server (role pos, database simplepos, the schema), the CUPS PDF printer (queue
# PDF, the default printer; its files land in ~/PDF) and the Windows font names that
# CustomFontResolver reads, linked in ~/.fonts to the Liberation fonts.
set -euo pipefail
cd "$(dirname "$0")"

export DEBIAN_FRONTEND=noninteractive
apt-get update -qq
apt-get install -y -qq mono-complete xvfb postgresql cups printer-driver-cups-pdf fonts-liberation poppler-utils > /dev/null

pgrep -x cupsd > /dev/null || cupsd
for i in $(seq 1 30); do lpstat -r > /dev/null 2>&1 && break; sleep 1; done
lpadmin -p PDF -v cups-pdf:/ -P /usr/share/ppd/cups-pdf/CUPS-PDF_opt.ppd -E 2> /dev/null
lpadmin -d PDF
# frmInvoice and frmInvoiceHistory read their printer from ../A4.txt, beside the folder they run in
for folder in bin/Debug tests/GardeLia.Tests/bin/Debug; do mkdir -p $folder; printf PDF > $folder/A4.txt; done

liberation=/usr/share/fonts/truetype/liberation
mkdir -p ~/.fonts
for family in arial:Sans cour:Mono times:Serif; do
    name=${family%%:*}; face=${family##*:}
    ln -sf $liberation/Liberation$face-Regular.ttf ~/.fonts/$name.ttf
    ln -sf $liberation/Liberation$face-Bold.ttf ~/.fonts/${name}bd.ttf
    ln -sf $liberation/Liberation$face-Italic.ttf ~/.fonts/${name}i.ttf
    ln -sf $liberation/Liberation$face-BoldItalic.ttf ~/.fonts/${name}bi.ttf
done
ln -sf $liberation/LiberationSans-Regular.ttf ~/.fonts/micross.ttf
ln -sf $liberation/LiberationSans-Regular.ttf ~/.fonts/REFSAN.ttf

# PostgreSQL, the online mode's database: role pos, database simplepos, the schema
pg_ctlcluster 15 main start > /dev/null 2>&1 || true
for i in $(seq 1 30); do pg_isready -q -h 127.0.0.1 && break; sleep 1; done
su postgres -c "psql -q -c \"CREATE ROLE pos LOGIN PASSWORD 'pos'\"" 2> /dev/null || true
su postgres -c "createdb -O pos simplepos" 2> /dev/null || true
PGPASSWORD=pos psql -q -h 127.0.0.1 -U pos -d simplepos -f LorsaRio/DataClassesPOS.sql

dotnet restore tests/GardeLia.Tests
