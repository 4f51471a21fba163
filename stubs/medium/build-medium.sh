#!/bin/bash
# Stands in for the real installation medium: builds the stand-in MSI packages, the Runtime Pack setup
# and the package-contents file into <outdir>. The older Hull Modeller goes to <outdir>-previous, outside
# the medium, so the installer's scan does not see it.
set -e
out=$(realpath -m "${1:?usage: build-medium.sh <outdir>}")
src=$(dirname "$(realpath "$0")")
mkdir -p "$out" "$out-previous"
for wxs in "$src"/*.wxs; do
  name=$(basename "$wxs" .wxs)
  arch=x86
  if grep -q ProgramFiles64Folder "$wxs"; then arch=x64; fi
  mkdir -p "$out/$name"
  wixl -a $arch -o "$out/$name/$name.msi" "$wxs"
done
wixl -a x86 -o "$out-previous/HullModeller.msi" "$src/previous/HullModeller.wxs"
dotnet build "$src/RuntimePackSetup/RuntimePackSetup.csproj" -c Release -nologo -v q
mkdir -p "$out/RuntimePack"
cp "$src/RuntimePackSetup/bin/Release/net48/RuntimePackSetup.exe" "$out/RuntimePack/"
cp "$src/PackageContents.xml" "$out/"
