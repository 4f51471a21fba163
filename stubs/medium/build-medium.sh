#!/bin/bash
# Stands in for the real installation medium: builds the stand-in MSI packages, the Runtime Pack setup
# and the package-contents file into <outdir>. The older Hull Modeller goes to <outdir>-previous, outside
# the medium, so the installer's scan does not see it.
set -e
out=$(realpath -m "${1:?usage: build-medium.sh <outdir>}")
src=$(dirname "$(realpath "$0")")
mkdir -p "$out" "$out-previous"
# wixl makes a new package code on every build; the Package Id of the .wxs is set afterwards, so that a
# rebuilt medium still holds the packages that were installed from it.
build() {
  wixl -a "$3" -o "$2" "$1"
  msibuild "$2" -s "$(msiinfo suminfo "$2" | sed -n 's/^Subject: //p')" MELVENIX \
    "$(msiinfo suminfo "$2" | sed -n 's/^Template: //p')" "$(grep -o 'Package Id="[^"]*"' "$1" | cut -d'"' -f2)"
}
for wxs in "$src"/*.wxs; do
  name=$(basename "$wxs" .wxs)
  arch=x86
  if grep -q ProgramFiles64Folder "$wxs"; then arch=x64; fi
  mkdir -p "$out/$name"
  build "$wxs" "$out/$name/$name.msi" $arch
done
build "$src/previous/HullModeller.wxs" "$out-previous/HullModeller.msi" x86
dotnet build "$src/RuntimePackSetup/RuntimePackSetup.csproj" -c Release -nologo -v q
mkdir -p "$out/RuntimePack"
cp "$src/RuntimePackSetup/bin/Release/net48/RuntimePackSetup.exe" "$out/RuntimePack/"
cp "$src/PackageContents.xml" "$out/"
