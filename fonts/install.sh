#!/bin/sh
# Installs the blank placeholder spark fonts into the user's font folder (needs fontconfig).
set -e
command -v fc-cache >/dev/null 2>&1 || { apt-get update && apt-get install -y fontconfig; }
dir="${XDG_DATA_HOME:-$HOME/.local/share}/fonts/sparkfonts"
mkdir -p "$dir"
cp -f "$(dirname "$0")"/*.ttf "$dir"/
fc-cache -f "$dir" >/dev/null
