#!/usr/bin/env bash
# Start script for trying the program on this machine (not part of the product): starts the
# device stand-in (stubs/device) and the proxy-api stand-in (stubs/proxy-api), points the
# program's settings at them, puts stubs/bin first on PATH and runs the program, under
# xvfb-run when there is no DISPLAY.
# Environment (all optional):
#   PROTECT_HOME      home folder for the program's data and settings (default: your $HOME)
#   PROTECT_RUN       folder for the stand-ins' files (default: $PROTECT_HOME/.protect-stubs)
#   PROTECT_SERIAL    the device stand-in's serial number (default PX0000012345)
#   PROTECT_FIRMWARE  its firmware version (default 1.2.0)
#   PROTECT_DEVICE_ARGS extra arguments for stubs/device/device.py (e.g. "--dip 0x0F")
#   PROTECT_NO_DEVICE=1  start without the device stand-in
#   PROTECT_RELEASE_MODE  appSettings releaseMode ("debug" seeds a sample device; default release)
#   PROTECT_PROXY_ROOT   folder the proxy stand-in serves (default: $PROTECT_RUN/proxy-root with samples)
#   PROTECT_SCREEN    Xvfb screen size (default 1280x800x24) when no DISPLAY is set
# The stand-ins' calls (file manager, viewer, mail client) are recorded in $PROTECT_STUB_LOG.
set -euo pipefail
here=$(cd "$(dirname "$0")" && pwd)
top=$(dirname "$here")
export HOME=${PROTECT_HOME:-$HOME}
run=${PROTECT_RUN:-$HOME/.protect-stubs}
mkdir -p "$run"
export PROTECT_STUB_LOG=${PROTECT_STUB_LOG:-$run/stub-calls.log}
export PATH="$here/bin:$PATH"
key=stand-in-key
port=${PROTECT_PROXY_PORT:-5080}
pids=()
cleanup() { for p in "${pids[@]}"; do kill "$p" 2>/dev/null || true; done; }
trap cleanup EXIT INT TERM

dotnet build "$top/Protect.DesktopUI/Protect.DesktopUI.csproj" -v q -nologo >"$run/build.log" 2>&1 || { cat "$run/build.log"; exit 1; }
out="$top/Protect.DesktopUI/bin/Debug/net10.0"

port_path=""
if [ "${PROTECT_NO_DEVICE:-0}" != 1 ]; then
  python3 "$here/device/device.py" --serial "${PROTECT_SERIAL:-PX0000012345}" --firmware "${PROTECT_FIRMWARE:-1.2.0}" \
    --link "$run/device" --state "$run/device-state.json" ${PROTECT_DEVICE_ARGS:-} >"$run/device.log" 2>&1 &
  pids+=($!)
  for _ in $(seq 50); do [ -e "$run/device" ] && break; sleep 0.1; done
  port_path=$(readlink "$run/device")
fi

root=${PROTECT_PROXY_ROOT:-$run/proxy-root}
if [ ! -d "$root" ]; then
  mkdir -p "$root/Manuals" "$root/Firmware" "$root/Installer"
  printf '%%PDF-1.1\n1 0 obj<</Type/Catalog/Pages 2 0 R>>endobj 2 0 obj<</Type/Pages/Kids[3 0 R]/Count 1>>endobj 3 0 obj<</Type/Page/Parent 2 0 R/MediaBox[0 0 300 100]>>endobj\ntrailer<</Root 1 0 R>>\n%%%%EOF\n' \
    > "$root/Manuals/Installation manual.pdf"
  python3 "$here/device/device.py" --make-image "$root/Firmware/PROTECT_1_3_0.app" --firmware 1.3.0 >/dev/null
fi
python3 "$here/proxy-api/server.py" --root "$root" --key "$key" --port "$port" >"$run/proxy.log" 2>&1 &
pids+=($!)

# Points the settings at the stand-ins: the defaults in the program's .dll.config and, where the
# program has saved its user settings already, the saved values.
python3 - "$out/Protect.DesktopUI.dll.config" "$HOME" "$port_path" "http://127.0.0.1:$port" "$key" "${PROTECT_RELEASE_MODE:-release}" <<'PY'
import sys, glob, os, re
cfg, home, port, url, key, mode = sys.argv[1:]
values = {"Protect.DeviceCommunication.DeviceComSettings": {"LastKnownComPort": port},
          "Protect.DesktopUI.Settings": {"ProxyAPIBaseUrl": url, "Apikey": key}}
def point(path):
    text = open(path, encoding="utf-8").read()
    text = re.sub(r'(<add key="releaseMode" value=")[^"]*', lambda m: m.group(1) + mode, text)
    for section, settings in values.items():
        for name, value in settings.items():
            pattern = r'(<%s>.*?<setting name="%s"[^>]*>\s*)(<value\s*/>|<value>.*?</value>)' % (re.escape(section), name)
            text = re.sub(pattern, lambda m: m.group(1) + "<value>%s</value>" % value, text, count=1, flags=re.S)
    open(path, "w", encoding="utf-8").write(text)
point(cfg)
for path in glob.glob(os.path.join(os.environ.get("XDG_DATA_HOME") or os.path.join(home, ".local/share"), "**/user.config"), recursive=True):
    if "Protect" in path: point(path)
PY

cd "$out"
if [ -z "${DISPLAY:-}" ]; then
  # For a screenshot: DISPLAY and XAUTHORITY from $PROTECT_RUN/display, then `import -window root shot.png`.
  xvfb-run -a -f "$run/xauth" -s "-screen 0 ${PROTECT_SCREEN:-1280x800x24}" \
    sh -c 'printf "DISPLAY=%s\nXAUTHORITY=%s\n" "$DISPLAY" "$1" > "$0/display"; exec dotnet Protect.DesktopUI.dll' "$run" "$run/xauth"
else
  dotnet Protect.DesktopUI.dll
fi
