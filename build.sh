#!/usr/bin/env bash
# Restores and builds every project of Allabex.slnx.
set -euo pipefail
cd "$(dirname "$0")"
dotnet build Allabex.slnx -nologo -v:q "$@"
