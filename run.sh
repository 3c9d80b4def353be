#!/usr/bin/env bash
# Starts the SQL Server stand-in (127.0.0.1:14330), the mail service stand-in (http://127.0.0.1:5090)
# and the API (http://127.0.0.1:5080). A new database gets the example data. Ctrl+C stops all three.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build TaldeDex.Services.sln -nologo -v quiet

trap 'kill $(jobs -p) 2>/dev/null' EXIT
dotnet stubs/SqlServerStandIn/bin/Debug/net10.0/SqlServerStandIn.dll --port 14330 \
    --database stubs/SqlServerStandIn/nomina.db --schema database/schema.sql \
    --example-data stubs/SqlServerStandIn/example-data.sql &
(cd stubs/MailServiceStandIn && exec dotnet bin/Debug/net10.0/MailServiceStandIn.dll) &

for _ in $(seq 1 60); do
    (exec 3<>/dev/tcp/127.0.0.1/14330) 2>/dev/null && break
    sleep 0.5
done

cd src/TaldeDex.Services.PublicApi
dotnet bin/Debug/net10.0/TaldeDex.Services.PublicApi.dll
