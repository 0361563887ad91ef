#!/usr/bin/env python3
# Stand-in for the device (not the real firmware): a register store behind the serial frame protocol, on a pseudo-terminal.
#
# Usage:  python3 device.py --serial SN123456789 --firmware 1.2.3 [--link /tmp/protect-device]
#                           [--state FILE] [--dip SWITCHES] [--errors MASK] [--warnings MASK]
#         python3 device.py --make-image OUT.app --firmware 1.3.0   (writes a firmware image and exits)
# The first stdout line is the pty path (/dev/pts/N); --link makes a symlink to it. Point the
# program's LastKnownComPort setting at that path. Runs until SIGTERM.
#
# Frame (both ways): [0] address, [1] register, [2] read/write (0 READ, 1 WRITE; bit 0x80 set in a
# reply = application error), [3..4] payload length LE, payload, CRC-16/CCITT-FALSE LE over all
# bytes before it, end byte 0x0A. Reads answer from the store with the payload layout the program
# parses; writes change the store and are answered with the same register, RW=1 and no payload.
# --state FILE: the store is dumped as JSON there at start and after each write.
# --dip SWITCHES: the device reports DIP-switch mode with these switches (default: PC mode).
#
# Bootloader: a write of 0xAA to FCBootLoader (20) switches to bootloader mode (ping answers
# ACK_BTL). FWdescr (150) carries BIN length, checksum, SW version, HW version, UID (u32 LE each);
# FWpackage (152) carries the image bytes. When BIN length bytes have arrived the device goes back
# to app mode and reports the SW version from the descriptor: major = bits 16..23, minor = bits
# 8..15, build = bits 0..7.
# Firmware image (.app, as the program's readAppFile reads it): u32 LE header length, BIN length,
# BIN checksum, SW version, HW version, UID, APP length; the application bytes from header length on.
import argparse
import datetime
import json
import os
import select
import signal
import struct
import sys
import time
import tty

READ, WRITE, APP_ERROR, END = 0, 1, 0x80, 0x0A
MAX_PAYLOAD = 8192
LOG_SIZE = 1024

# Register numbers (FcRegisters)
FCDataLogTemp, StatusBattery, StatusInput, StatusOutput, StatusMisc = 1, 2, 3, 4, 5
FCDataLogPointer, FCDataLog, FCDataRTC, FCDataErrorWarning, FCDataLogFluid = 6, 7, 9, 10, 11
FCConfigDIP, FCDataLogWhole, FCServicemode, FCConfigService, FCBootLoader = 12, 13, 14, 17, 20
FCLifetimeStats, FCStatusIP, ZERO_CROSS_STATS, HeaterThermalDiagnostics = 23, 24, 25, 26
FCTestFogg, FCRelayTest, ZERO_CROSS_SIMULATION = 53, 54, 55
FcConfigIDLabel, ConfigInputPol, FCConfigShots, ConfigLED, ConfigBuzzer = 100, 101, 102, 103, 104
ConfigPowerSave, ConfigFireblock, FCConfigTamper, FCConfigHardware2 = 105, 106, 107, 108
FCConfigIP, FCConfigIPRead, FCPing, FWdescr, REG_WRITE_FILETRANSFER_STOP, FWpackage = 109, 110, 120, 150, 151, 152
FCConfigHardware, RESTART, FC_MACHINE_SERIAL_NUMBER_ADRESS, MachineSerialNumber, FCDataVersion = 200, 241, 245, 253, 254
# One-byte settings: register -> state key, for both reads and writes
BYTE_SETTINGS = {ConfigInputPol: "input_polarity", ConfigLED: "led_mode", ConfigBuzzer: "buzzer_mode",
                 ConfigPowerSave: "power_save", ConfigFireblock: "fireblock", FCConfigTamper: "external_tamper",
                 FCConfigHardware2: "ir_tamper"}

# LogType / MainStates values used here
Event_Power_Up, Event_Battery_Detected, Event_Mains_Power_Ok, Event_Fluid_Tag_Detected = 1, 4, 10, 17
Event_Fog_Start, Event_Fog_Stop, Event_Status_Enabled, Event_Status_Ready = 21, 22, 24, 25
Event_Service_Mode_Start, Event_Service_Mode_Stop, Event_Service_Mode_TestFog, Event_FwUpdate = 30, 31, 32, 36
Main_Enabled_Heated, Main_FogActive, Main_ServiceMode = 3, 4, 6


def crc16(data):
    crc = 0xFFFF
    for b in data:
        crc ^= b << 8
        for _ in range(8):
            crc = ((crc << 1) ^ 0x1021) & 0xFFFF if crc & 0x8000 else (crc << 1) & 0xFFFF
    return crc


def build_frame(address, register, rw, payload=b""):
    head = bytes([address, register, rw]) + struct.pack("<H", len(payload)) + bytes(payload)
    return head + struct.pack("<H", crc16(head)) + bytes([END])


def take_frames(buf):
    """Cut the complete, undamaged frames off the front of buf (a bytearray)."""
    frames = []
    while len(buf) >= 8:
        length = buf[3] | (buf[4] << 8)
        if length > MAX_PAYLOAD:
            del buf[0]
            continue
        total = 5 + length + 3
        if len(buf) < total:
            break
        if buf[total - 1] != END:
            del buf[0]
            continue
        frame = bytes(buf[:total])
        del buf[:total]
        if crc16(frame[:-3]) == frame[-3] | (frame[-2] << 8):
            frames.append(frame)
    return frames


def parse_version(text):
    major, minor, build = (int(x) for x in text.split("."))
    return major, minor, build


def ip_bytes(text):
    return bytes(int(x) for x in text.split("."))


def cstr(text, size):
    return text.encode("ascii", "replace")[:size - 1].ljust(size, b"\0")


class Device:
    def __init__(self, args):
        self.started = time.time()
        self.mode = "app"
        self.clock_offset = 0.0
        self.weekday_offset = 0
        self.update = None
        self.store = {
            "serial_number": args.serial,
            "machine_serial_number": args.serial,
            "firmware_version": args.firmware,
            "hardware_version": 3,
            "machine_id": 2,
            "machine_name": "STANDIN-200",
            "controlled_by_dip": args.dip is not None,
            "dip_switches": args.dip or 0,
            "input_polarity": 0x1F,
            "led_mode": 0,
            "buzzer_mode": 0,
            "power_save": 0,
            "fireblock": 0,
            "external_tamper": 0,
            "ir_tamper": 1,
            "shots": [self.shot(1, 0x02, 200, 1, 80, 0), self.shot(0, 0, 10, 0, 50, 0),
                      self.shot(0, 0, 10, 0, 50, 0), self.shot(0, 0, 10, 0, 50, 0)],
            "id_labels": ["Site", "Machine location", "Street 1", "City"],
            "service_dates": [{"year": 2024, "month": 3, "day": 12}, {"year": 2024, "month": 3, "day": 12},
                              {"year": 2023, "month": 9, "day": 1}],
            "service_mode": False,
            "test_shot": False,
            "errors": args.errors,
            "warnings": args.warnings,
            "ip": {"mode": 1, "ip": "192.168.1.50", "netmask": "255.255.255.0", "gateway": "192.168.1.1",
                   "dns1": "192.168.1.1", "dns2": "8.8.8.8", "mac": [192, 72, 47, 0, 0, 17],
                   "permissions": 0, "password": ""},
            "relay_tests": [],
            "zero_cross_simulation": {"profile": 0, "until": 0},
            "lifetime_shots": 12,
            "restarts": 0,
            "event_log": [],
            "log_pointer": 0,
            "firmware_update": None,
        }
        now = self.now()
        for minutes, log_type, main in ((2900, Event_Power_Up, 0), (2899, Event_Mains_Power_Ok, 0),
                                        (2899, Event_Battery_Detected, 0), (2898, Event_Fluid_Tag_Detected, 0),
                                        (2897, Event_Status_Enabled, 2), (2880, Event_Status_Ready, 3),
                                        (1440, Event_Fog_Start, 4), (1439, Event_Fog_Stop, 3)):
            self.add_event(log_type, main, now - datetime.timedelta(minutes=minutes))

    @staticmethod
    def shot(shot_type, triggers, volume, pulse, visibility_cm, delay):
        return {"type": shot_type, "trigger_inputs": triggers, "disable_input": 0, "trigger_remote": 0,
                "volume_m3": volume, "pulse_duration_min": pulse, "visibility_cm": visibility_cm,
                "turbo": 0, "delay_s": delay, "volume_max_m3": 400}

    def now(self):
        return datetime.datetime.now() + datetime.timedelta(seconds=self.clock_offset)

    def main_state(self):
        s = self.store
        return Main_FogActive if s["test_shot"] else Main_ServiceMode if s["service_mode"] else Main_Enabled_Heated

    def add_event(self, log_type, main=None, when=None, value1=0, value2=0):
        s = self.store
        entry = {"type": log_type, "time": (when or self.now()).isoformat(timespec="seconds"),
                 "main": self.main_state() if main is None else main, "fog": 1 if s["test_shot"] else 0,
                 "inputs": 0, "outputs": 1 if s["test_shot"] else 0, "heater_c": 68,
                 "value1": value1, "value2": value2}
        if len(s["event_log"]) < LOG_SIZE:
            s["event_log"].append(entry)
        else:
            s["event_log"][s["log_pointer"]] = entry
        s["log_pointer"] = (s["log_pointer"] + 1) % LOG_SIZE

    def event_bytes(self, index):
        log = self.store["event_log"]
        if index >= len(log):
            return b"\xff" * 16  # erased memory
        e = log[index]
        t = datetime.datetime.fromisoformat(e["time"])
        return bytes([e["type"], t.hour, t.minute, t.second, t.day, t.month, t.year - 2000, e["main"], e["fog"],
                      e["inputs"], e["outputs"], e["heater_c"] // 2]) + struct.pack("<HH", e["value1"] & 0xFFFF, e["value2"] & 0xFFFF)

    def dump(self, path):
        if not path:
            return
        data = dict(self.store, mode=self.mode, clock=self.now().isoformat(timespec="seconds"))
        tmp = path + ".tmp"
        with open(tmp, "w") as f:
            json.dump(data, f, indent=1)
        os.replace(tmp, path)

    # ---- requests ----

    def handle(self, register, rw, p):
        """Return (rw byte of the reply, payload); payload None means application error."""
        if register == FCPing:
            return rw, b"ACK_APP" if self.mode == "app" else b"ACK_BTL"
        if self.mode == "btl":
            return rw, self.bootloader(register, rw, p)
        if register in (FWdescr, FWpackage, REG_WRITE_FILETRANSFER_STOP):
            return rw, None
        try:
            return rw, self.write(register, p) if rw == WRITE else self.read(register, p)
        except (IndexError, ValueError, KeyError, struct.error):
            return rw, None

    def read(self, r, p):
        s = self.store
        up = int(time.time() - self.started)
        if r == FCDataLogTemp:
            return struct.pack("<HH", 685, 285)
        if r == StatusBattery:
            return struct.pack("<HBBBHHH", 13500, 0, 3, 1, 120, 12900, 13600)
        if r == StatusInput:
            # active inputs, inputs with voltage, functionality of DIS PRI SEC FIR TAM AUX, 2 spare, shots triggered
            return bytes([0, 0, 1, 2, 3, 6, 7, 0, 0, 0, 1 if s["test_shot"] else 0, 0, 0, 0])
        if r == StatusOutput:
            return bytes([1 if s["test_shot"] else 0])
        if r == StatusMisc:
            return bytes([self.main_state(), 1 if s["test_shot"] else 0, 0x01 | 0x02, 60 if s["test_shot"] else 0,
                          0, 35, 1])
        if r == FCDataLogPointer:
            return struct.pack("<H", s["log_pointer"])
        if r == FCDataLog:
            return self.event_bytes((p[0] | (p[1] << 8)) % LOG_SIZE)
        if r == FCDataLogWhole:
            start = (p[0] | (p[1] << 8)) % LOG_SIZE
            return b"".join(self.event_bytes((start + i) % LOG_SIZE) for i in range(8))
        if r == FCDataRTC:
            t = self.now()
            weekday = (t.isoweekday() + self.weekday_offset) % 7
            return bytes([t.second, t.minute, t.hour, weekday, t.day, t.month, t.year - 2000])
        if r == FCDataErrorWarning:
            return struct.pack("<II", s["errors"], s["warnings"])
        if r == FCDataLogFluid:
            return struct.pack("<HB", 1800, 2) + bytes([5, 3, 3, 3])
        if r == FCConfigDIP:
            return struct.pack("<HB", s["dip_switches"], 0 if s["controlled_by_dip"] else 1)
        if r == FCServicemode:
            return bytes([1 if s["service_mode"] else 0])
        if r == FCConfigService:
            d = s["service_dates"][p[0]]
            return bytes([p[0], d["year"] - 2000, d["month"], d["day"]])
        if r == FCLifetimeStats:
            return struct.pack("<IIH", 3_600_000 + up, 3_000_000 + up, s["lifetime_shots"])
        if r == FCStatusIP:
            ip = s["ip"]
            return bytes([1]) + b"".join(ip_bytes(ip[k]) for k in ("ip", "netmask", "gateway", "dns1", "dns2"))
        if r == ZERO_CROSS_STATS:
            sim = s["zero_cross_simulation"]
            left = max(0, int(sim["until"] - time.time()))
            return (struct.pack("<HHHHIB", 100, 99, 101, 0, 100 * up, 1) + bytes(10)
                    + bytes([1 if left else 0, sim["profile"] if left else 0, min(left, 255), 2]))
        if r == HeaterThermalDiagnostics:
            return struct.pack("<hBBBBH", 35, 100, 0, 3, 1, up // 60)
        if r == FcConfigIDLabel:
            return bytes([p[0]]) + s["id_labels"][p[0]].encode("ascii", "replace") + b"\0"
        if r in BYTE_SETTINGS:
            return bytes([s[BYTE_SETTINGS[r]]])
        if r == FCConfigShots:
            sh = s["shots"][p[0]]
            return (bytes([p[0], sh["type"], sh["trigger_inputs"], sh["disable_input"], sh["trigger_remote"]])
                    + struct.pack("<H", sh["volume_m3"])
                    + bytes([sh["pulse_duration_min"], sh["visibility_cm"] // 10, sh["turbo"], sh["delay_s"]])
                    + bytes(5) + struct.pack("<H", sh["volume_max_m3"]))
        if r == FCConfigIPRead:
            ip = s["ip"]
            return (bytes([ip["mode"], 0]) + b"".join(ip_bytes(ip[k]) for k in ("ip", "netmask", "gateway", "dns1", "dns2"))
                    + bytes(ip["mac"]) + struct.pack("<H", ip["permissions"]) + cstr(ip["password"], 16))
        if r == FCConfigHardware:
            return self.hardware_config()
        if r == FC_MACHINE_SERIAL_NUMBER_ADRESS:
            return s["machine_serial_number"].encode("ascii")
        if r == MachineSerialNumber:
            return s["serial_number"].encode("ascii")
        if r == FCDataVersion:
            return bytes([s["machine_id"], *parse_version(s["firmware_version"]), s["hardware_version"]])
        return None

    def hardware_config(self):
        s = self.store
        b = bytearray(184)
        b[2], b[3] = s["machine_id"], 1                        # machine id, pcb id
        struct.pack_into("<HBB", b, 4, 1200, 30, 230)          # heat rod W, standby W, mains V AC
        struct.pack_into("<HB", b, 8, 80, 1)                   # fluid per full shot ml, fluid type
        struct.pack_into("<HH", b, 12, 200, 2000)              # max fog m3 standard shot, fluid volume ml
        b[16:19] = bytes([20, 10, 30])                         # heat-up min from cold / after max shot, shot s
        struct.pack_into("<HHHHH", b, 20, 70, 65, 72, 60, 95)  # temp setpoint, start reg, stop reg, max fog, max alarm
        b[32:40] = bytes([5, 10, 15, 20, 25, 30, 35, 40])      # DIP fog amounts (x10 m3)
        b[40:48] = bytes([1, 0, 5, 10, 20, 60, 10, 120])       # DIP turbo, misc, pulse DIP 6/7, heat disable
        b[48:64] = cstr(s["machine_name"], 16)
        struct.pack_into("<8H", b, 168, 400, 600, 300, 100, 0, 0, 0, 0)  # max volume per shot type
        return bytes(b)

    def write(self, r, p):
        s = self.store
        if r == FCConfigShots:
            sh = s["shots"][p[0]]
            sh.update(type=p[1], trigger_inputs=p[2], disable_input=p[3], trigger_remote=p[4],
                      volume_m3=p[5] | (p[6] << 8), pulse_duration_min=p[7], visibility_cm=p[8] * 10,
                      turbo=p[9], delay_s=p[10])
        elif r == FcConfigIDLabel:
            s["id_labels"][p[0]] = bytes(p[1:]).split(b"\0")[0].decode("ascii", "replace")
        elif r == FCConfigService:
            s["service_dates"][p[0]] = {"year": 2000 + p[1], "month": p[2], "day": p[3]}
        elif r == FCServicemode:
            s["service_mode"] = p[0] != 0
            self.add_event(Event_Service_Mode_Start if p[0] else Event_Service_Mode_Stop)
        elif r == FCDataRTC:
            t = datetime.datetime(2000 + p[6], p[5], p[4], p[2], p[1], p[0])
            self.clock_offset = (t - datetime.datetime.now()).total_seconds()
            self.weekday_offset = (p[3] - t.isoweekday()) % 7
        elif r == FCTestFogg:
            if p[0] and not s["test_shot"]:
                s["lifetime_shots"] += 1
                s["test_shot"] = True
                self.add_event(Event_Service_Mode_TestFog)
            elif not p[0] and s["test_shot"]:
                s["test_shot"] = False
                self.add_event(Event_Fog_Stop)
        elif r == FCRelayTest:
            s["relay_tests"].append({"relay": p[0], "seconds": p[1]})
        elif r == ZERO_CROSS_SIMULATION:
            s["zero_cross_simulation"] = {"profile": p[0], "until": time.time() + p[1] if p[0] else 0}
        elif r in BYTE_SETTINGS:
            s[BYTE_SETTINGS[r]] = p[0]
        elif r == FCConfigIP:
            ip = s["ip"]
            if p[0] == 0:
                ip["mode"] = p[1]
            elif 1 <= p[0] <= 5:
                ip[("ip", "netmask", "gateway", "dns1", "dns2")[p[0] - 1]] = ".".join(str(x) for x in p[1:5])
            elif p[0] == 6:
                ip["mac"] = list(p[1:7])
            else:
                return None
        elif r == RESTART:
            s["restarts"] += 1
            self.add_event(Event_Power_Up)
        elif r == MachineSerialNumber:
            s["serial_number"] = bytes(p).decode("ascii")
        elif r == FC_MACHINE_SERIAL_NUMBER_ADRESS:
            s["machine_serial_number"] = bytes(p).decode("ascii")
        elif r == FCBootLoader:
            if p[0] != 0xAA:
                return None
            self.mode = "btl"
        else:
            return None
        return b""

    def bootloader(self, r, rw, p):
        if rw != WRITE:
            return None
        if r == FWdescr:
            length, checksum, sw, hw, uid = struct.unpack_from("<5I", p)
            self.update = {"bin_length": length, "bin_checksum": checksum, "sw_version": sw,
                           "hw_version": hw, "uid": uid, "received": 0}
            self.store["firmware_update"] = self.update
            return b""
        if r == FWpackage and self.update:
            self.update["received"] += len(p)
            if self.update["received"] >= self.update["bin_length"]:
                sw = self.update["sw_version"]
                self.store["firmware_version"] = "%d.%d.%d" % ((sw >> 16) & 0xFF, (sw >> 8) & 0xFF, sw & 0xFF)
                self.mode = "app"
                self.add_event(Event_FwUpdate)
            return b""
        if r == REG_WRITE_FILETRANSFER_STOP:
            self.update = None
            return b""
        if r == FCBootLoader:
            return b""
        return None


def make_image(path, version):
    major, minor, build = parse_version(version)
    app = bytes((i * 7) & 0xFF for i in range(10000))
    header = struct.pack("<7I", 28, len(app), sum(app) & 0xFFFFFFFF, (major << 16) | (minor << 8) | build, 3, 0, len(app))
    with open(path, "wb") as f:
        f.write(header + app)


def main():
    ap = argparse.ArgumentParser(description="Stand-in for the device on a pseudo-terminal")
    ap.add_argument("--serial", default="SN123456789")
    ap.add_argument("--firmware", default="1.17.0")
    ap.add_argument("--link")
    ap.add_argument("--state")
    ap.add_argument("--dip", type=lambda v: int(v, 0))
    ap.add_argument("--errors", type=lambda v: int(v, 0), default=0)
    ap.add_argument("--warnings", type=lambda v: int(v, 0), default=0)
    ap.add_argument("--make-image")
    args = ap.parse_args()
    if args.make_image:
        make_image(args.make_image, args.firmware)
        return

    device = Device(args)
    master, slave = os.openpty()
    tty.setraw(master)
    tty.setraw(slave)
    path = os.ttyname(slave)
    # The program opens the slave itself; holding it here would keep its exclusive-open flag set
    # if the program dies, so it is closed. While no one has it open, reads on master fail (EIO).
    os.close(slave)
    if args.link:
        if os.path.lexists(args.link):
            os.remove(args.link)
        os.symlink(path, args.link)
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))
    device.dump(args.state)
    print(path, flush=True)

    buf = bytearray()
    last = time.time()
    try:
        while True:
            ready, _, _ = select.select([master], [], [], 0.5)
            if not ready:
                if buf and time.time() - last > 0.5:
                    buf.clear()  # a partial frame that will not be completed
                continue
            try:
                data = os.read(master, 65536)
            except OSError:
                buf.clear()
                time.sleep(0.05)  # port closed by the program
                continue
            buf += data
            last = time.time()
            for frame in take_frames(buf):
                rw, payload = device.handle(frame[1], frame[2], frame[5:-3])
                reply = build_frame(frame[0], frame[1], rw if payload is not None else rw | APP_ERROR, payload or b"")
                try:
                    os.write(master, reply)
                except OSError:
                    pass
                if frame[2] == WRITE and payload is not None:
                    print("write register %d: %s" % (frame[1], frame[5:-3][:32].hex()), file=sys.stderr, flush=True)
                    device.dump(args.state)
    finally:
        if args.link and os.path.islink(args.link) and os.readlink(args.link) == path:
            os.remove(args.link)


if __name__ == "__main__":
    main()
