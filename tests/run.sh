#!/usr/bin/env bash
# Builds with the README's command, then runs each case in a fresh folder that holds only the
# built exe and the cameras folder that NVUSB_CAMERAS names (a camera is a file named by its drive).
root=$(cd "$(dirname "$0")/.." && pwd)
dotnet build "$root/src" -c Release -nologo -v q || exit 1
top=$(mktemp -d)
trap 'rm -rf "$top"' EXIT
line='vendor command 0x0b: 01 00 00 00'
passed=0 failed=0
check() { if eval "$2"; then passed=$((passed + 1)); else failed=$((failed + 1)); echo "FAIL: $1"; cat out; echo; fi; }
fresh() {
    cd "$(mktemp -d -p "$top")" && cp "$root/src/bin/Release/net48/Elnenix.RebootCamera.exe" . && mkdir cams
    export NVUSB_CAMERAS=$PWD/cams
}
# The helper runs on after Main returns: wait, bounded, for the reboot line in a camera's file.
await() { for i in $(seq 150); do grep -qx "$line" "cams/$1" 2>/dev/null && return; sleep 0.1; done; }
attended() {
    fresh; touch cams/E cams/G
    { printf "$1"; await "$2"; printf '\r'; } | timeout 60 script -qec "mono Elnenix.RebootCamera.exe" /dev/null > out
}

fresh; touch cams/E cams/G
mono Elnenix.RebootCamera.exe -silent > out; code=$?
check "silent: reboots the first camera, extracts the three files" '[ $code = 4 ] && grep -qx "$line" cams/E && [ ! -s cams/G ] &&
    cmp NvUSB.dll "$root/src/obj/NvUSB.dll" && cmp USB_SAMPLE.dll "$root/stubs/USB_SAMPLE.dll" &&
    cmp Elnenix.RebootCamera.Unmanaged.exe "$root/Unmanaged/bin/Release/net48/Elnenix.RebootCamera.Unmanaged.exe"'

fresh
mono Elnenix.RebootCamera.exe -silent > out; code=$?
mono Elnenix.RebootCamera.Unmanaged.exe E >> out; helper=$?
check "no camera: silent exits 1, the helper could not reboot E" '[ $code = 1 ] && [ $helper = 1 ] && grep -qx "Could not reboot the camera at E:." out'

for setup in "2 mkdir cams/E" "3 ln -s /dev/full cams/E"; do
    fresh; ${setup#* }
    mono Elnenix.RebootCamera.exe -silent > out; code=$?
    check "silent, $setup: exit ${setup%% *}" '[ $code = ${setup%% *} ]'
done

fresh; touch cams/E cams/G
mono Elnenix.RebootCamera.exe -silent -drive g > out; code=$?
await G
check "silent -drive g: launches the helper on G" '[ $code = 4 ] && grep -qx "$line" cams/G && [ ! -s cams/E ]'

attended '\r' E
check "attended Enter: reboots the first camera" 'grep -qx "$line" cams/E && [ ! -s cams/G ] && grep -q "reboot: Success" out'

attended g G
check "attended g: reboots the camera at G" 'grep -qx "$line" cams/G && [ ! -s cams/E ] && grep -q "Rebooting Dash Cam at g" out'

echo "$passed passed, $failed failed"
[ $failed = 0 ]
