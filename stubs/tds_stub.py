#!/usr/bin/env python3
"""STAND-IN for the accounting database (SQL Server), which these machines lack.

A small TDS 7.4 server on 127.0.0.1 that hands every statement to a SQLite file, so that the
service's SqlClient talks to it as it would to SQL Server: prelogin (no encryption), login, SQL
batches, sp_executesql RPCs with typed parameters, result sets with row counts, ERROR tokens for
failed statements, and begin/commit/rollback transaction-manager requests.

The SQL stays as the service writes it; only what SQLite reads differently is bridged here:
dbo.fn_DepodakiMiktar(stock, warehouse, date) becomes a sum over STOK_HAREKETLERI and
SCOPE_IDENTITY() becomes last_insert_rowid().

    python3 stubs/tds_stub.py --port 14330 --db run/dorlaria.db

A new database file gets stubs/accounting_schema.sql and src/sql/CircleStokMiktar.sql.
"""
import argparse
import datetime
import decimal
import os
import re
import socket
import sqlite3
import struct
import threading

HERE = os.path.dirname(os.path.abspath(__file__))
SCHEMA_FILES = [os.path.join(HERE, "accounting_schema.sql"),
                os.path.join(HERE, "..", "src", "sql", "CircleStokMiktar.sql")]
COLLATION = bytes([0x09, 0x04, 0xD0, 0x00, 0x34])  # SQL_Latin1_General_CP1_CI_AS
PACKET = 4096

FN_DEPODAKI_MIKTAR = re.compile(r"(?:dbo\.)?fn_DepodakiMiktar\s*\(([^()]*)\)", re.I)
BALANCE_SQL = ("(SELECT COALESCE(SUM(CASE WHEN sth_tip = 0 THEN sth_miktar ELSE -sth_miktar END), 0)"
               " FROM STOK_HAREKETLERI WHERE sth_stok_kod = {0} AND ({1} = -1 OR sth_depo_no = {1})"
               " AND sth_tarih <= {2})")


def translate(sql):
    def balance(m):
        args = [a.strip() for a in m.group(1).split(",")]
        return BALANCE_SQL.format(*args)
    sql = FN_DEPODAKI_MIKTAR.sub(balance, sql)
    return re.sub(r"SCOPE_IDENTITY\s*\(\s*\)", "last_insert_rowid()", sql, flags=re.I)


def split_statements(sql):
    out, cur, quote = [], [], None
    for ch in sql:
        if quote:
            if ch == quote:
                quote = None
        elif ch in "'\"[":
            quote = "]" if ch == "[" else ch
        elif ch == ";":
            out.append("".join(cur))
            cur = []
            continue
        cur.append(ch)
    out.append("".join(cur))
    return [s for s in (x.strip() for x in out) if s]


def ucs2(s):
    return s.encode("utf-16-le")


def b_varchar(s):
    return bytes([len(s)]) + ucs2(s)


def us_varchar(s):
    return struct.pack("<H", len(s)) + ucs2(s)


def done(token, status, count=0, curcmd=0):
    return bytes([token]) + struct.pack("<HHQ", status, curcmd, count)


def envchange(kind, new, old):
    body = bytes([kind]) + new + old
    return b"\xE3" + struct.pack("<H", len(body)) + body


def error_token(message, number=50000):
    body = (struct.pack("<iBB", number, 1, 16) + us_varchar(message[:2000]) + b_varchar("dorlaria-stub")
            + b_varchar("") + struct.pack("<i", 1))
    return b"\xAA" + struct.pack("<H", len(body)) + body


class Reader:
    def __init__(self, data, pos=0):
        self.data, self.pos = data, pos

    def take(self, n):
        b = self.data[self.pos:self.pos + n]
        self.pos += n
        return b

    def u8(self):
        return self.take(1)[0]

    def u16(self):
        return struct.unpack("<H", self.take(2))[0]

    def u32(self):
        return struct.unpack("<I", self.take(4))[0]

    def more(self):
        return self.pos < len(self.data)


def read_plp(r):
    total = struct.unpack("<Q", r.take(8))[0]
    if total == 0xFFFFFFFFFFFFFFFF:
        return None
    parts = []
    while True:
        n = r.u32()
        if n == 0:
            return b"".join(parts)
        parts.append(r.take(n))


def read_param_value(r):
    """Reads one TYPE_INFO and value of an RPC parameter (the types SqlClient's AddWithValue sends
    for the service's values); returns a value for SQLite."""
    t = r.u8()
    if t in (0x26, 0x68, 0x6D, 0x6F):  # INTN, BITN, FLTN, DATETIMN
        r.u8()
        n = r.u8()
        if n == 0:
            return None
        raw = r.take(n)
        if t == 0x26:
            return int.from_bytes(raw, "little", signed=True)
        if t == 0x68:
            return raw[0]
        if t == 0x6D:
            return struct.unpack("<d" if n == 8 else "<f", raw)[0]
        days, ticks = struct.unpack("<iI", raw)
        value = datetime.datetime(1900, 1, 1) + datetime.timedelta(days=days, milliseconds=ticks * 10 / 3)
        return value.strftime("%Y-%m-%d %H:%M:%S.%f")[:23]
    if t in (0x6A, 0x6C):  # DECIMALN, NUMERICN
        scale = r.take(3)[2]
        n = r.u8()
        if n == 0:
            return None
        raw = r.take(n)
        value = decimal.Decimal(int.from_bytes(raw[1:], "little")).scaleb(-scale)
        return float(value if raw[0] == 1 else -value)
    if t == 0xE7:  # NVARCHAR, (max) as PLP
        maxlen = r.u16()
        r.take(5)
        if maxlen == 0xFFFF:
            raw = read_plp(r)
        else:
            n = r.u16()
            raw = None if n == 0xFFFF else r.take(n)
        return None if raw is None else raw.decode("utf-16-le")
    if t == 0x63:  # NTEXT: the statement of sp_executesql past 4000 characters
        r.u32()
        r.take(5)
        n = r.u32()
        return None if n == 0xFFFFFFFF else r.take(n).decode("utf-16-le")
    raise ValueError("unsupported parameter type 0x%02X" % t)


def column_type(values):
    kinds = {type(v) for v in values if v is not None}
    if kinds and kinds <= {int}:
        return "int"
    if kinds and kinds <= {int, float}:
        return "float"
    return "text"


def result_set(names, rows):
    cols = list(zip(*rows)) if rows else [[] for _ in names]
    kinds = [column_type(c) for c in cols]
    meta = b"\x81" + struct.pack("<H", len(names))
    for name, kind in zip(names, kinds):
        meta += struct.pack("<IH", 0, 0x0001)
        if kind == "int":
            meta += b"\x26\x08"
        elif kind == "float":
            meta += b"\x6D\x08"
        else:
            meta += b"\xE7" + struct.pack("<H", 0xFFFF) + COLLATION
        meta += b_varchar(name or "")
    out = [meta]
    for row in rows:
        data = [b"\xD1"]
        for value, kind in zip(row, kinds):
            if kind == "int":
                data.append(b"\x00" if value is None else b"\x08" + struct.pack("<q", value))
            elif kind == "float":
                data.append(b"\x00" if value is None else b"\x08" + struct.pack("<d", float(value)))
            elif value is None:
                data.append(struct.pack("<Q", 0xFFFFFFFFFFFFFFFF))
            else:
                raw = ucs2(str(value))
                data.append(struct.pack("<QI", len(raw), len(raw)) + raw + b"\x00\x00\x00\x00" if raw
                            else struct.pack("<QI", 0, 0))
        out.append(b"".join(data))
    return b"".join(out)


class Session(threading.Thread):
    def __init__(self, sock, db_path):
        super().__init__(daemon=True)
        self.sock = sock
        self.db = sqlite3.connect(db_path, timeout=60, isolation_level=None, check_same_thread=False)
        self.packet_id = 0
        self.tx = 0

    def recv_exact(self, n):
        buf = b""
        while len(buf) < n:
            chunk = self.sock.recv(n - len(buf))
            if not chunk:
                raise ConnectionError
            buf += chunk
        return buf

    def read_message(self):
        kind, data = None, b""
        while True:
            header = self.recv_exact(8)
            kind, status, length = header[0], header[1], struct.unpack(">H", header[2:4])[0]
            data += self.recv_exact(length - 8)
            if status & 0x01:
                return kind, data

    def send(self, payload, kind=0x04):
        chunks = [payload[i:i + PACKET - 8] for i in range(0, len(payload), PACKET - 8)] or [b""]
        for i, chunk in enumerate(chunks):
            self.packet_id = (self.packet_id + 1) % 256
            last = i == len(chunks) - 1
            header = struct.pack(">BBHHBB", kind, 1 if last else 0, len(chunk) + 8, 0x33, self.packet_id, 0)
            self.sock.sendall(header + chunk)

    def run(self):
        try:
            while True:
                kind, data = self.read_message()
                if kind == 0x12:
                    self.send(self.prelogin())
                elif kind == 0x10:
                    self.send(self.login())
                elif kind == 0x01:
                    self.send(self.batch(data))
                elif kind == 0x03:
                    self.send(self.rpc(data))
                elif kind == 0x0E:
                    self.send(self.transaction(data))
                else:
                    self.send(error_token("unsupported request 0x%02X" % kind) + done(0xFD, 0x02))
        except (ConnectionError, OSError):
            pass
        finally:
            if self.db.in_transaction:
                self.db.rollback()
            self.db.close()
            self.sock.close()

    def prelogin(self):
        options = [(0x00, bytes([15, 0, 0x07, 0xD0, 0, 0])), (0x01, b"\x02"), (0x02, b"\x00"),
                   (0x03, b""), (0x04, b"\x00")]
        offset = len(options) * 5 + 1
        head, body = b"", b""
        for token, value in options:
            head += struct.pack(">BHH", token, offset + len(body), len(value))
            body += value
        return head + b"\xFF" + body

    def login(self):
        ack = b"\x01" + bytes([0x74, 0x00, 0x00, 0x04]) + b_varchar("Microsoft SQL Server") + bytes([15, 0, 0x07, 0xD0])
        return (envchange(1, b_varchar("DORLARIA"), b_varchar("master"))
                + envchange(7, bytes([5]) + COLLATION, b"\x00")
                + b"\xAD" + struct.pack("<H", len(ack)) + ack
                + done(0xFD, 0))

    @staticmethod
    def skip_headers(data):
        return struct.unpack("<I", data[:4])[0]

    def batch(self, data):
        sql = data[self.skip_headers(data):].decode("utf-16-le")
        return self.execute(sql, {}, 0xFD)[0]

    def rpc(self, data):
        r = Reader(data, self.skip_headers(data))
        n = r.u16()
        proc = r.u16() if n == 0xFFFF else r.take(n * 2).decode("utf-16-le").lower()
        r.u16()
        params = []
        while r.more():
            name = r.take(r.u8() * 2).decode("utf-16-le")
            r.u8()
            params.append((name, read_param_value(r)))
        if proc not in (10, "sp_executesql"):
            return error_token("only sp_executesql is served, not %s" % proc) + done(0xFE, 0x02)
        sql = params[0][1]
        values = {name.lstrip("@"): value for name, value in params[2:]}
        body, ok = self.execute(sql, values, 0xFF)
        return body + (b"\x79" + struct.pack("<i", 0) + done(0xFE, 0) if ok else done(0xFE, 0x02))

    def execute(self, sql, values, done_token):
        out = []
        for statement in split_statements(translate(sql)):
            try:
                cur = self.db.execute(statement, values if "@" in statement else ())
                if cur.description is not None:
                    rows = cur.fetchall()
                    out.append(result_set([d[0] for d in cur.description], rows))
                    out.append(done(done_token, 0x11, len(rows), 0xC1))
                else:
                    verb = statement.split(None, 1)[0].lower()
                    curcmd = {"insert": 0xC3, "update": 0xC5, "delete": 0xC4}.get(verb, 0)
                    out.append(done(done_token, 0x11 if curcmd else 0x01, max(cur.rowcount, 0), curcmd))
            except sqlite3.Error as ex:
                text = str(ex)
                number = 208 if "no such table" in text else 207 if "no such column" in text else 102
                out.append(error_token(text, number))
                if done_token == 0xFD:
                    out.append(done(0xFD, 0x02))
                return b"".join(out), False
        if done_token == 0xFD:
            if out:
                last = out[-1]
                status = struct.unpack("<H", last[1:3])[0] & ~0x01
                out[-1] = last[:1] + struct.pack("<H", status) + last[3:]
            else:
                out.append(done(0xFD, 0))
        return b"".join(out), True

    def transaction(self, data):
        r = Reader(data, self.skip_headers(data))
        request = r.u16()
        try:
            if request == 5:
                self.db.execute("BEGIN")
                self.tx += 1
                return envchange(8, b"\x08" + struct.pack("<q", self.tx), b"\x00") + done(0xFD, 0)
            if request in (7, 8):
                if self.db.in_transaction:
                    self.db.execute("COMMIT" if request == 7 else "ROLLBACK")
                return envchange(9 if request == 7 else 10, b"\x00", b"\x08" + struct.pack("<q", self.tx)) + done(0xFD, 0)
        except sqlite3.Error as ex:
            return error_token(str(ex)) + done(0xFD, 0x02)
        return error_token("unsupported transaction request %d" % request) + done(0xFD, 0x02)


def create_database(path):
    db = sqlite3.connect(path)
    for name in SCHEMA_FILES:
        with open(name, encoding="utf-8") as f:
            db.executescript(f.read())
    db.close()


def main():
    ap = argparse.ArgumentParser(description=__doc__.splitlines()[0])
    ap.add_argument("--port", type=int, default=14330)
    ap.add_argument("--db", default="run/dorlaria.db")
    args = ap.parse_args()
    os.makedirs(os.path.dirname(os.path.abspath(args.db)), exist_ok=True)
    if not os.path.exists(args.db):
        create_database(args.db)
    server = socket.socket(socket.AF_INET, socket.SOCK_STREAM)
    server.setsockopt(socket.SOL_SOCKET, socket.SO_REUSEADDR, 1)
    server.bind(("127.0.0.1", args.port))
    server.listen(64)
    print("tds stand-in on 127.0.0.1:%d, database %s" % (args.port, args.db), flush=True)
    while True:
        sock, _ = server.accept()
        Session(sock, args.db).start()


if __name__ == "__main__":
    main()
