#!/usr/bin/env bash
# Builds, starts what the tests need (PostgreSQL, Xvfb) and runs every tests/*.Tests
# assembly under mono with the xunit console runner; exits non-zero on any failure.
set -uo pipefail
cd "$(dirname "$0")"
export MONO_IOMAP=all
./build.sh || exit 1

# PostgreSQL for the data-layer tests: role allabex on 127.0.0.1:5432.
if command -v pg_ctlcluster >/dev/null; then
  ver=$(ls /etc/postgresql | sort -n | tail -1)
  pg_ctlcluster "$ver" main start 2>/dev/null || true
  for i in $(seq 1 30); do pg_isready -q -h 127.0.0.1 && break; sleep 1; done
  su postgres -c "psql -q -tc \"SELECT 1 FROM pg_roles WHERE rolname='allabex'\" | grep -q 1 || psql -q -c \"CREATE ROLE allabex SUPERUSER LOGIN PASSWORD 'allabex'\""
  export ALLABEX_TEST_PG="Host=127.0.0.1;Port=5432;Username=allabex;Password=allabex;Database=postgres"
fi

# A display for the Windows Forms tests.
if [ -z "${DISPLAY:-}" ]; then
  n=97; while [ -e /tmp/.X$n-lock ]; do n=$((n+1)); done
  Xvfb :$n -screen 0 1280x1024x24 >/dev/null 2>&1 &
  xvfb_pid=$!
  trap 'kill $xvfb_pid 2>/dev/null' EXIT
  export DISPLAY=:$n
  for i in $(seq 1 50); do [ -e /tmp/.X11-unix/X$n ] && break; sleep 0.2; done
fi

runner=~/.nuget/packages/xunit.runner.console/2.9.3/tools/net48/xunit.console.exe
mkdir -p tests/results
rc=0
for dll in tests/*.Tests/bin/Debug/net48/*.Tests.dll; do
  [ -f "$dll" ] || continue
  name=$(basename "$dll" .dll)
  if [ "$name" != Allabex.Web.Tests ]; then
    mono "$runner" "$dll" -noshadow -parallel none -xml "tests/results/$name.xml" || rc=1
    continue
  fi
  # The web tests copy a site per test class: Mono's file watcher would restart it and drop its sessions.
  # Each class runs in a process of its own: now and then Mono's pipeline never completes a site's
  # request (no thread left working on it); such a run is stopped and run once more.
  for class in $(grep -ho "public \(partial \)\?class [A-Za-z0-9]*Tests\b" tests/Allabex.Web.Tests/*.cs | awk '{print $NF}' | sort -u); do
    for try in 1 2; do
      MONO_MANAGED_WATCHER=disabled timeout 600 mono "$runner" "$dll" -noshadow -parallel none \
        -class "Allabex.Web.Tests.$class" -xml "tests/results/$name.$class.xml"
      r=$?
      if [ $r -eq 124 ] && [ $try -eq 1 ]; then echo "$class: no answer in 600 s, run again"; continue; fi
      [ $r -eq 0 ] || rc=1
      break
    done
  done
done
python3 - <<'PY'
import glob, xml.etree.ElementTree as ET
p = f = s = 0
for x in glob.glob('tests/results/*.xml'):
    for a in ET.parse(x).getroot().iter('assembly'):
        p += int(a.get('passed', 0)); f += int(a.get('failed', 0)) + int(a.get('errors', 0)); s += int(a.get('skipped', 0))
print('%d passed, %d failed, %d skipped' % (p, f, s))
PY
exit $rc
