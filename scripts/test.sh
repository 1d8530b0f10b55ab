#!/usr/bin/env bash
# Installs what a fresh Debian machine lacks, builds the program (with the stand-in in stubs/) and the tests,
# and runs the tests, which start the program on free loopback ports with a database of their own.
set -eu
top=$(cd "$(dirname "$0")/.." && pwd)
packages="mono-devel mono-fastcgi-server4 nginx-light libmono-microsoft-web-infrastructure1.0-cil libsqlite3-0"
missing=$(for p in $packages; do dpkg -s "$p" >/dev/null 2>&1 || echo "$p"; done)
if [ -n "$missing" ]; then
  sudo=""; [ "$(id -u)" = 0 ] || sudo=sudo
  $sudo apt-get update -q
  DEBIAN_FRONTEND=noninteractive $sudo apt-get install -y -q $missing
fi
(cd "$top/src" && npm ci --no-audit --no-fund)
dotnet build "$top/src/Unity_MVC6.csproj"
dotnet test "$top/tests/Unity_MVC6.Tests"
