#!/bin/bash
# Writes the runtime service's settings file in the current folder (the folder the service is
# started from), pointing its agent at the access server stand-in on 127.0.0.1:<port>, with
# RuntimeMode SERVICE so that it connects at start. Use it in a fresh folder: it replaces the file.
# The keys are the code's hidden strings: ObfuscatedStrings.GetString(id), whose stand-in gives
# "s" and the id in hex, as k() does (1865678119 primary host, 1865678091 secondary host,
# 1865651659 port; the other ids are the file's element and attribute names in AppConfiguration).
# With "copc" after the port it also sets 1865632016 to 1, which turns the COPC API on (Fenlevio brand).
set -e
port=${1:?usage: settings.sh <port> [copc]}
k() { printf 's%08x' "$1"; }
entry() { printf '    <%s %s="%s" %s="%s" />\n' "$(k 1865678235)" "$(k 1865678231)" "$1" "$(k 1865678444)" "$2"; }
mkdir -p "$(k 1865678053)"
{
  printf '<%s>\n  <%s>\n' "$(k 1865678053)" "$(k 1865678456)"
  entry "$(k 1865678119)" 127.0.0.1
  entry "$(k 1865678091)" 127.0.0.1
  entry "$(k 1865651659)" "$port"
  entry RuntimeMode SERVICE
  if [ "$2" = copc ]; then entry "$(k 1865632016)" 1; fi
  printf '  </%s>\n</%s>\n' "$(k 1865678456)" "$(k 1865678053)"
} > "$(k 1865678053)/$(k 1865677846)"
