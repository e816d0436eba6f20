#!/bin/sh
# Builds the conflict manager stand-in (see visaConfMgr.c) into <output dir>/libvisaConfMgr.so,
# by default next to this script. Needs gcc.
set -e
here=$(dirname "$0")
out=${1:-$here}
mkdir -p "$out"
gcc -shared -fPIC -O2 -Wall -Wextra -fvisibility=hidden -o "$out/libvisaConfMgr.so" "$here/visaConfMgr.c" -lpthread
