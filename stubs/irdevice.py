#!/usr/bin/env python3
"""Stand-in for the device on the far side of the IR link.

This is a plain stand-in for running the LCD Register program and the examples without the
hardware: it is not the real register or endpoint, and it knows only what the C# code of this
repository says about them.

It opens a pseudo-terminal, links it under a serial port name that Mono lists (default
/dev/ttyUSB0) and answers IR frames with real state held in memory:

- default: an LCD register. Wake-up is zeros then 0x72 (answer: type 0x00, [0x06]). Reads
  0x11..0x18 answer types 0x01..0x08 with the stored block; writes 0x01..0x08 store the payload
  as the new block and answer type 0x00 with [0x06]; a bad checksum answers type 0x00 with
  [0x62]. The initial blocks come from register.json beside this script (or --data FILE).
- --me: an ME endpoint. Wake-up is zeros then 0x95 (answer: type 0x00, [0x00]). Every reply
  echoes the request type. A set stores its payload for the matching get (get = set - 1) and
  answers [0x00]; a get answers the stored value; a bad checksum answers [0xFE].
- --transceiver: a radio transceiver with one ME endpoint behind it (serial --serial, default
  80012345). It takes the 'C' (channel setup) and 'T' (transmit) commands of 003 instead of IR
  frames, acknowledges each with a type 0xFE packet, and passes on its endpoint's answer to a 'T'
  command: version, calibration, extended status, fixed and mobile configuration, flow-rate
  study. A set is kept for the later get; a 'T' to another serial number is only acknowledged.

Frame, both directions: header, 2-byte little-endian length N (type byte + payload), type,
payload (N-1 bytes), checksum = low byte of the sum of the two length bytes, type and payload.
Headers: request 0x82 / reply 0x28 (register), request 0xB4 / reply 0x4B (endpoint).

Writes live in memory only; each start begins from the data file again. One line per request
and answer goes to stderr. Stop it with Ctrl+C, SIGINT or SIGTERM; the port link is then removed.

    python3 irdevice.py [--port /dev/ttyUSB0] [--me | --transceiver] [--data FILE] [--serial N]
                        [--silent]
"""

import argparse
import errno
import json
import os
import select
import signal
import sys
import time
import tty

# --- encodings -------------------------------------------------------------------------------


def little_endian(value, size):
    return list(int(value).to_bytes(size, "little"))


def bcd(value, digits):
    """Little-endian BCD: ceil(digits/2) bytes, least significant pair first, high nibble = the
    more significant digit of the pair (12345678, 8 digits -> 78 56 34 12)."""
    size = (digits + 1) // 2
    text = str(int(value))
    if len(text) > digits:
        raise ValueError("%s does not fit %d BCD digits" % (value, digits))
    text = text.rjust(size * 2, "0")
    return [int(text[i:i + 2], 16) for i in range(len(text) - 2, -1, -2)]


def number(value):
    """A field value from the data file: a JSON number, a decimal string or a "0x..." string."""
    if isinstance(value, str):
        return int(value, 16) if value.lower().startswith("0x") else int(value, 10)
    return int(value)


# --- the LCD register ------------------------------------------------------------------------

# Block layouts, in the order of the stream constructors of 001's model classes.
# Kind: "uN" = little-endian integer of N bytes, "bcdN" = N-digit little-endian BCD.
BLOCKS = {
    0x01: ("MeterReading", [("Reading", "bcd16"), ("ReverseReading", "bcd16")]),
    0x02: ("ManufacturingInformation", [
        ("EncoderType", "u1"),  # bit 0 of this byte is the lock flag, taken from "Locked"
        ("SerialNumber", "bcd9"), ("ManufacturingNumber", "u8"), ("ManufacturingWeek", "u1"),
        ("ManufacturingYear", "u1"), ("LifeTimer", "u2"), ("ProductVersion", "u1"),
        ("AlarmDays", "u1")]),
    0x03: ("MeterConfiguration", [
        ("TotalIncrement", "bcd8"), ("RateIncrement", "bcd8"), ("RatePercentIncrement", "bcd4"),
        ("RateInformation", "u1"), ("RateDecimal", "u1"), ("TotalDecimal", "u1"),
        ("Brackets", "u1"), ("ProgramWeek", "u1"), ("ProgramYear", "u1"),
        ("DisplayModel", "u8"), ("StatusBytes", "u3"), ("Configuration", "u1")]),
    0x04: ("ConfigurationByte", [("Value", "u1")]),
    0x05: ("AlarmConfiguration", [
        ("ReverseFlowThreshold", "u2"), ("LeakThreshold", "u2"), ("NoUsageThreshold", "u2"),
        ("NoUsageTime", "u2"), ("TemperatureControl", "u1"), ("LowTemperatureSetPoint", "u1"),
        ("HighTemperatureSetPoint", "u1"), ("Alarms", "u1")]),
    0x06: ("OutputDefinition", [
        ("ScaledOutputQuantity", "bcd8"), ("ScaledOutputPulse", "u2"),
        ("ScaledOutputPulseTime", "u2"), ("SetPoint", "u2"), ("FlowRate", "u4"),
        ("Dampening", "u2"), ("Hysteresis", "u2"), ("SlowestMagnetTime", "u2")]),
    0x07: ("MagneticTamperSet", [("BiasLimit", "u2"), ("RemovalLimit", "u2"),
                                 ("TemperatureOffset", "u1")]),
    0x08: ("SensorLevels", [
        ("Sensor1PositiveRead", "u2"), ("Sensor1NegativeRead", "u2"),
        ("Sensor2PositiveRead", "u2"), ("Sensor2NegativeRead", "u2"),
        ("Sensor3PositiveRead", "u2"), ("Sensor3NegativeRead", "u2")]),
}


def field_size(kind):
    return (int(kind[3:]) + 1) // 2 if kind.startswith("bcd") else int(kind[1:])


def encode_block(name, layout, fields):
    data = []
    for field, kind in layout:
        if field not in fields:
            raise ValueError("%s.%s is missing from the data file" % (name, field))
        value = number(fields[field])
        data += bcd(value, int(kind[3:])) if kind.startswith("bcd") else little_endian(value, int(kind[1:]))
    if name == "ManufacturingInformation" and fields.get("Locked"):
        data[0] |= 0x01
    return data


def load_register(path, serial):
    with open(path) as f:
        contents = json.load(f)
    blocks = {}
    for code, (name, layout) in BLOCKS.items():
        fields = dict(contents[name])
        if serial is not None and name == "ManufacturingInformation":
            fields["SerialNumber"] = serial
        blocks[code] = encode_block(name, layout, fields)
    return blocks


class IRDevice:
    """A device on the far side of the IR head: request frames in, reply frames out."""

    def parser(self):
        return Parser(self.request_header, self.wake_byte)

    def encode(self, kind, payload):
        return frame(self.reply_header, kind, payload)


class Register(IRDevice):
    request_header, reply_header, wake_byte = 0x82, 0x28, 0x72

    def __init__(self, blocks):
        self.blocks = blocks

    def wake(self):
        return 0x00, [0x06]

    def bad_checksum(self, kind):
        return 0x00, [0x62]

    def answer(self, kind, payload):
        if 0x11 <= kind <= 0x18:
            return kind - 0x10, list(self.blocks[kind - 0x10]), BLOCKS[kind - 0x10][0]
        if 0x01 <= kind <= 0x08:
            name, layout = BLOCKS[kind]
            expected = sum(field_size(k) for _, k in layout)
            note = "stored %s" % name
            if len(payload) != expected:
                note += " (%d bytes, expected %d)" % (len(payload), expected)
            self.blocks[kind] = list(payload)
            return 0x00, [0x06], note
        return None, None, "unknown type, no answer"


# --- the ME endpoint -------------------------------------------------------------------------

ME_EPOCH = 946684800  # 2000-01-01T00:00:00Z in Unix seconds
ME_SERIAL = 80012345
ELCD_STATUS = [0x00, 0x03] + [0x00] * 8  # 10 bytes, endpoint type ELCD (3) in byte 1

# Set codes whose value a later get (code - 1) returns (003/IRCommands/*.cs).
ME_SETS = {0x04, 0x06, 0x08, 0x0A, 0x0C, 0x0E, 0x10, 0x14, 0x16, 0x18, 0x1A, 0x1C, 0x1E, 0x22,
           0x24, 0x28, 0x2B, 0x2F, 0x32, 0x34, 0x3C, 0x52, 0x54, 0x5A, 0x72, 0x74, 0x89, 0x8B}
# Commands that only act: they answer [0x00] and store nothing.
ME_ACTIONS = {0x62, 0x64, 0x66, 0x80, 0x82, 0x84, 0x86, 0x90, 0x93, 0xF0}
# Gets whose request carries a key (the unit byte, or unit and block): the set payload starts
# with the same key, and the get answers what follows it.
ME_KEY_LENGTH = {0x05: 1, 0x0F: 1, 0x11: 1, 0x13: 1, 0x71: 2}


def me_defaults(serial):
    first = serial if serial is not None else ME_SERIAL
    second = first + 1
    return {
        0x01: {(): [3, 12, 0]},                                   # firmware 3.12, OrionSE
        0x05: {(0,): little_endian(first, 4), (1,): little_endian(second, 4)},
        0x07: {(): little_endian(1200, 2)},                       # transmit time slot
        0x09: {(): [60]},                                         # profile interval
        0x0B: {(): little_endian(60, 2)},                         # ADE scan interval
        0x0D: {(): little_endian(14, 2) + little_endian(0, 2)},   # mobile schedule
        0x0F: {(0,): little_endian(1000, 4), (1,): little_endian(2000, 4)},
        0x11: {(0,): little_endian(1000, 4), (1,): little_endian(2000, 4)},
        0x13: {(0,): list(ELCD_STATUS), (1,): list(ELCD_STATUS)},
        0x15: {(): [2]}, 0x17: {(): [2]}, 0x1B: {(): [1]}, 0x2A: {(): []},
        0x2E: {(): [0]}, 0x3B: {(): [0]}, 0x88: {(): [0]}, 0x8A: {(): [0, 0]},
    }


class Endpoint(IRDevice):
    request_header, reply_header, wake_byte = 0xB4, 0x4B, 0x95

    def __init__(self, serial):
        self.values = me_defaults(serial)
        self.clock_offset = 0  # endpoint time = wall time + offset

    def wake(self):
        return 0x00, [0x00]

    def bad_checksum(self, kind):
        return kind, [0xFE]

    def answer(self, kind, payload):
        if kind == 0x03:
            now = int(time.time()) - ME_EPOCH + self.clock_offset
            return kind, little_endian(now & 0xFFFFFFFF, 4), "current time"
        if kind == 0x04:
            if len(payload) < 4:
                return kind, [0xFF], "time set too short"
            self.clock_offset = int.from_bytes(bytes(payload[:4]), "little") - (int(time.time()) - ME_EPOCH)
            return kind, [0x00], "stored current time"
        if kind in ME_SETS:
            key_length = ME_KEY_LENGTH.get(kind - 1, 0)
            key, value = tuple(payload[:key_length]), list(payload[key_length:])
            self.values.setdefault(kind - 1, {})[key] = value
            return kind, [0x00], "stored for get 0x%02X" % (kind - 1)
        if kind in ME_ACTIONS:
            return kind, [0x00], "done"
        key = tuple(payload[:ME_KEY_LENGTH.get(kind, 0)])
        value = self.values.get(kind, {}).get(key)
        if value is None:
            return kind, [], "nothing stored"
        return kind, list(value), "get"


# --- the transceiver ------------------------------------------------------------------------


def me_packet(kind, source, payload):
    """A packet heard by the transceiver: header, length (9 + payload), destination 0, source,
    type, payload, RSSI 0xC0, checksum (low byte of the sum of all before it), channel 5."""
    packet = [0xEC, 0x62, 0xEC, 0x62, 9 + len(payload)] + [0] * 4 + little_endian(source, 4)
    packet += [kind] + payload + [0xC0]
    return bytes(packet + [sum(packet) & 0xFF, 0x05])


class Transceiver:
    """The 'T' command: 0x00, length, endpoint serial (4, little-endian), 4 zeros, command, then
    (but for the version command 0x31) 4 zeros and the command's data."""

    def __init__(self, serial):
        self.serial = serial if serial is not None else ME_SERIAL
        self.calibration = 0x80
        self.fixed = little_endian(1200, 2) + [4, 2]  # time slot, interval, power level
        # interval, schedule start, backup time, mobile interval, power level
        self.mobile = [5] + little_endian(300, 2) + [2, 15, 3]
        self.study_start = 0  # seconds since 2000 of the last flow-rate study started

    def parser(self):
        return TransceiverParser()

    def encode(self, kind, payload):
        """The acknowledgement, then the endpoint's answer unless there is none (type 0xFE)."""
        answer = me_packet(kind, self.serial, payload) if kind != 0xFE else b""
        return me_packet(0xFE, 0, []) + answer

    def answer(self, kind, payload):
        if kind == 0x43:
            return 0xFE, [], "channels %s" % show(payload[1:])
        serial = int.from_bytes(bytes(payload[2:6]), "little")
        command, data = payload[10], payload[15:]
        if serial != self.serial:
            return 0xFE, [], "command %02X for %d, not this endpoint" % (command, serial)
        if command == 0x31:
            return 0x0D, [3, 12, 0], "version"
        if command == 0x2F:
            self.calibration = data[0]
        if command in (0x2E, 0x2F):
            return 0x3C, [self.calibration], "calibration"
        if command == 0x23:
            return 0x08, ELCD_STATUS + [0x50, 0x60], "extended status"
        if command in (0x21, 0x2A):
            self.fixed = data[:4]
            return command, [0] * 4 + self.fixed, "stored fixed configuration"
        if command == 0x22:
            return 0x07, [0] * 4 + self.fixed, "fixed configuration"
        if command == 0x27:
            self.mobile = data[:6]
        if command in (0x27, 0x28):
            return 0x29, [0] * 4 + self.mobile, "mobile configuration"
        if command == 0x33:
            self.study_start = int(time.time()) - ME_EPOCH
            return 0x35, [0x00], "flow-rate study started"
        if command == 0x34:
            return 0x0F, little_endian(self.study_start, 4) + [0] * 10, "flow-rate study results"
        return 0xFE, [], "unknown command %02X" % command


class TransceiverParser:
    """Splits the incoming bytes into 'C' and 'T' commands. Each ends with its checksum (low byte
    of the sum of all before it) and 0x0D; their length bytes do not always count their data, so
    the end is found by the checksum."""

    shortest = {0x43: 4, 0x54: 14}

    def __init__(self):
        self.buffer = []

    def reset(self):
        if self.buffer:
            log("dropped an incomplete command %s" % show(self.buffer))
        self.buffer = []

    def feed(self, data):
        events = []
        for byte in data:
            if not self.buffer and byte not in self.shortest:
                log("ignored byte %02X" % byte)
                continue
            self.buffer.append(byte)
            command = self.buffer
            ended = command[-1] == 0x0D and command[-2] == sum(command[:-2]) & 0xFF
            if ended and len(command) >= self.shortest[command[0]]:
                events.append(("frame", command[0], command[1:-2], True))
                self.buffer = []
        return events


# --- the link --------------------------------------------------------------------------------


def checksum(length_bytes, kind, payload):
    return (sum(length_bytes) + kind + sum(payload)) & 0xFF


def frame(header, kind, payload):
    length = little_endian(len(payload) + 1, 2)
    return bytes([header] + length + [kind] + payload + [checksum(length, kind, payload)])


def show(data, limit=12):
    text = " ".join("%02X" % b for b in data[:limit])
    if len(data) > limit:
        text += " ... (%d bytes)" % len(data)
    return "[" + text + "]"


def log(message):
    sys.stderr.write("%s %s\n" % (time.strftime("%H:%M:%S"), message))
    sys.stderr.flush()


class Parser:
    """Splits the incoming bytes into wake-ups (zeros then the wake byte) and request frames."""

    def __init__(self, request_header, wake_byte):
        self.request_header, self.wake_byte = request_header, wake_byte
        self.buffer = None  # bytes of the frame being read, None when between frames
        self.zeros = 0

    def reset(self):
        if self.buffer:
            log("dropped an incomplete frame %s" % show(self.buffer))
        self.buffer = None
        self.zeros = 0

    def feed(self, data):
        events = []
        for byte in data:
            if self.buffer is None:
                if byte == 0x00:
                    self.zeros += 1
                elif byte == self.wake_byte and self.zeros:
                    events.append(("wake", self.zeros))
                    self.zeros = 0
                elif byte == self.request_header:
                    self.buffer = [byte]
                    self.zeros = 0
                else:
                    log("ignored byte %02X" % byte)
                    self.zeros = 0
                continue
            self.buffer.append(byte)
            if len(self.buffer) == 3:
                length = self.buffer[1] | self.buffer[2] << 8
                if length == 0:
                    log("dropped a frame of length 0")
                    self.buffer = None
                    continue
            if len(self.buffer) >= 3:
                length = self.buffer[1] | self.buffer[2] << 8
                if len(self.buffer) == 3 + length + 1:
                    kind, payload = self.buffer[3], self.buffer[4:3 + length]
                    good = checksum(self.buffer[1:3], kind, payload) == self.buffer[-1]
                    events.append(("frame", kind, payload, good))
                    self.buffer = None
        return events


def open_port(link):
    master, slave = os.openpty()
    tty.setraw(slave)
    if os.path.lexists(link):
        if not os.path.islink(link):
            raise SystemExit("%s exists and is not a link; choose another --port" % link)
        os.unlink(link)
    os.symlink(os.ttyname(slave), link)
    # The slave stays open here too, so the program can open and close the port at will.
    return master, slave


def run(device, port, silent):
    master, slave = open_port(port)
    log("%s on %s (%s)%s" % (type(device).__name__.lower(), port, os.ttyname(slave),
                             ", silent" if silent else ""))
    parser = device.parser()
    try:
        while True:
            ready, _, _ = select.select([master], [], [], 0.5)
            if not ready:
                parser.reset()  # half a second of silence ends any partial frame
                continue
            try:
                data = os.read(master, 4096)
            except OSError as error:
                if error.errno == errno.EIO:
                    time.sleep(0.1)
                    continue
                raise
            for event in parser.feed(data):
                if event[0] == "wake":
                    request = "wake-up (%d zeros, %02X)" % (event[1], device.wake_byte)
                    kind, payload, note = device.wake() + ("",)
                else:
                    _, kind, payload, good = event
                    request = "request %02X %s" % (kind, show(payload))
                    if good:
                        kind, payload, note = device.answer(kind, payload)
                    else:
                        kind, payload = device.bad_checksum(kind)
                        note = "bad checksum"
                if silent:
                    log("%s -> silent" % request)
                elif kind is None:
                    log("%s -> %s" % (request, note))
                else:
                    os.write(master, device.encode(kind, payload))
                    log("%s -> %02X %s%s" % (request, kind, show(payload), " " + note if note else ""))
    finally:
        if os.path.islink(port) and os.readlink(port) == os.ttyname(slave):
            os.unlink(port)
        os.close(slave)
        os.close(master)


def main():
    here = os.path.dirname(os.path.abspath(__file__))
    parser = argparse.ArgumentParser(description="Stand-in LCD register / ME endpoint on a pseudo-terminal.")
    parser.add_argument("--port", default="/dev/ttyUSB0", help="serial port name to link (default /dev/ttyUSB0)")
    parser.add_argument("--me", action="store_true", help="be an ME endpoint instead of an LCD register")
    parser.add_argument("--transceiver", action="store_true", help="be a transceiver with an ME endpoint behind it")
    parser.add_argument("--data", default=os.path.join(here, "register.json"), help="initial register contents")
    parser.add_argument("--serial", type=int, help="serial number instead of the data file's (9 digits at most)")
    parser.add_argument("--silent", action="store_true", help="read everything, answer nothing")
    args = parser.parse_args()

    if args.serial is not None and not 0 <= args.serial <= 999999999:
        parser.error("--serial takes at most 9 digits")
    if args.transceiver:
        device = Transceiver(args.serial)
    else:
        device = Endpoint(args.serial) if args.me else Register(load_register(args.data, args.serial))

    def stop(signum, _frame):
        raise SystemExit(0)

    for signum in (signal.SIGINT, signal.SIGTERM, signal.SIGHUP):
        signal.signal(signum, stop)
    run(device, args.port, args.silent)


if __name__ == "__main__":
    main()
