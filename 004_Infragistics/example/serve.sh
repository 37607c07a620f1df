#!/usr/bin/env bash
# Serves the control vendor's example page (004_Infragistics/example) after the build through the
# site's 035_Allabex/serve.sh, without the database: fastcgi-mono-server4 on
# 127.0.0.1:${ALLABEX_FCGI_PORT:-9092} behind nginx on http://127.0.0.1:${ALLABEX_WEB_PORT:-8090}/.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
export ALLABEX_WEBROOT=$here ALLABEX_RUN=$(cd "$here/../.." && pwd)/run/vendor
export ALLABEX_WEB_PORT=${ALLABEX_WEB_PORT:-8090} ALLABEX_FCGI_PORT=${ALLABEX_FCGI_PORT:-9092}
exec "$here/../../035_Allabex/serve.sh"
