#!/usr/bin/env bash
# Starts one of the programs: ./start.sh web | vendor | reload ARGS | servicemanager | gantt [file.sdxl]
set -euo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
what=${1:-}; shift || true
./build.sh >/dev/null
x=""; [ -n "${DISPLAY:-}" ] || x="xvfb-run -a -s '-screen 0 1280x1024x24'"
case "$what" in
  reload)         eval exec $x mono 020_Reload/bin/Debug/net48/Reload.exe '"$@"' ;;
  servicemanager) eval exec $x mono 037_AllabexWCFServiceManager/bin/Debug/net48/Allabex.WCF.ServiceManager.exe '"$@"' ;;
  web)            eval exec $x 035_Allabex/serve.sh ;;
  vendor)         exec 004_Infragistics/example/serve.sh ;;
  gantt)          d=001_QUAVANIAViews/example/bin/Debug/net48; f=${1:-$d/sample.sdxl}
                  eval exec $x mono $d/GanttExample.exe '"$f"' ;;
  *) echo "usage: $0 web | vendor | reload ARGS | servicemanager | gantt [file.sdxl]" >&2; exit 2 ;;
esac
