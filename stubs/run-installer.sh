#!/bin/bash
# Stands in for starting the installer from the real installation medium: builds the installer, the
# msiexec stand-in and the medium, then runs <medium>/Installer/MainProg.exe under mono.
# Medium folder: $MELVENIX_MEDIUM (default /tmp/melvenix-medium); installed products are kept in
# $WINDOWS_INSTALLER_STORE (default <medium>-store, outside the medium so the scan does not see it).
set -e
root=$(dirname "$(dirname "$(realpath "$0")")")
out=$(realpath -m "${MELVENIX_MEDIUM:-/tmp/melvenix-medium}")

dotnet build "$root/MainProg/MainProg.csproj" -c Release -nologo -v q
dotnet build "$root/stubs/msiexec/msiexec.csproj" -c Release -nologo -v q
"$root/stubs/medium/build-medium.sh" "$out"
rm -rf "$out/Installer"
mkdir -p "$out/Installer"
cp -r "$root/MainProg/bin/Release/net48/." "$out/Installer/"

export PATH="$root/stubs/msiexec/bin/Release/net48:$PATH"
export WINDOWS_INSTALLER_STORE="${WINDOWS_INSTALLER_STORE:-$out-store}"
mkdir -p "$WINDOWS_INSTALLER_STORE"
export MONO_IOMAP=all
if [ -z "$DISPLAY" ]; then
  if [ ! -e /tmp/.X99-lock ]; then
    Xvfb :99 -nolisten tcp &
    xvfb=$!
    trap 'kill $xvfb' EXIT
    sleep 1
  fi
  export DISPLAY=:99
fi

rc=0
mono "$out/Installer/MainProg.exe" "$@" || rc=$?
exit $rc
