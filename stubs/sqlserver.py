#!/usr/bin/env python3
# Stand-in for Microsoft SQL Server, which cannot be had here: speaks the part of TDS that the
# service's SqlClient uses (prelogin, login, SQL batch, stored procedure call) and runs the SQL on
# an in-memory SQLite database. Usage: python3 stubs/sqlserver.py PORT db/schema.sql [more.sql ...]
import datetime, re, socketserver, sqlite3, struct, sys, threading, uuid

db = sqlite3.connect(':memory:', isolation_level=None, check_same_thread=False)
db.create_function('getdate', 0, lambda: datetime.datetime.now().strftime('%Y-%m-%d %H:%M:%S'))
db.create_function('newid', 0, lambda: str(uuid.uuid4()).upper())
lock = threading.Lock()
procedures = {}
COLLATION = bytes.fromhex('0408d00000')  # Chinese_PRC_CI_AS: code page 936 (GBK)

def load(path):
	for batch in re.split(r'(?im)^go\s*$', open(path, encoding='utf-8').read()):
		proc = re.match(r'\s*create\s+procedure\s+(\w+).*?\bas\b(.*)', batch, re.I | re.S)
		if proc:
			procedures[proc[1].lower()] = proc[2]
		else:
			db.executescript(re.sub(r'(?i)int\s+identity\(1,\s*1\)', 'integer', batch))

def name(text):
	return bytes([len(text)]) + text.encode('utf-16le')

def done(token=0xFD, status=0x10, command=0, count=0):
	return struct.pack('<BHHQ', token, status, command, count)

def small(v):
	return v is None or type(v) is int and -2**31 <= v < 2**31

def batch(data):
	cursor = db.execute(data[struct.unpack_from('<I', data)[0]:].decode('utf-16le'))
	if cursor.description is None:
		return done(count=cursor.rowcount)
	rows = cursor.fetchall()
	ints = [all(small(row[i]) for row in rows) for i in range(len(cursor.description))]
	out = b'\x81' + struct.pack('<H', len(ints))
	for column, isint in zip(cursor.description, ints):
		out += struct.pack('<IH', 0, 1) + (b'\x26\x04' if isint else b'\xe7\x40\x1f' + COLLATION) + name(column[0])
	for row in rows:
		out += b'\xd1'
		for value, isint in zip(row, ints):
			if isint:
				out += b'\x00' if value is None else b'\x04' + struct.pack('<i', value)
			elif value is None:
				out += b'\xff\xff'
			else:
				text = str(value).encode('utf-16le')
				out += struct.pack('<H', len(text)) + text
	return out + done(command=0xC1, count=len(rows))

def call(data):
	at = struct.unpack_from('<I', data)[0]
	size = struct.unpack_from('<H', data, at)[0] * 2
	procedure = data[at + 2:at + 2 + size].decode('utf-16le').lower()
	at += 4 + size
	args = {}
	while at < len(data):
		size = data[at] * 2
		key = data[at + 1:at + 1 + size].decode('utf-16le').lstrip('@')
		at += 2 + size
		if data[at] == 0x26:  # INTN: max length, length, value
			size = data[at + 2]
			args[key] = int.from_bytes(data[at + 3:at + 3 + size], 'little', signed=True) if size else None
			at += 3 + size
		else:  # BIGVARCHAR or NVARCHAR: max length, collation, length, value
			size = struct.unpack_from('<H', data, at + 8)[0]
			at += 10
			args[key] = None if size == 0xFFFF else data[at:at + size].decode('gbk' if data[at - 10] == 0xA7 else 'utf-16le')
			at += size % 0xFFFF
	count = db.execute(procedures[procedure], args).rowcount
	return done(0xFF, count=count) + b'\x79' + struct.pack('<i', 0) + done(0xFE, 0)

class Connection(socketserver.BaseRequestHandler):
	def handle(self):
		stream = self.request.makefile('rb')
		while True:
			data, status = b'', 0
			while not status & 1:
				head = stream.read(8)
				if len(head) < 8:
					return
				kind, status, size = struct.unpack('>BBH', head[:4])
				data += stream.read(size - 8)
			if kind == 0x12:  # PRELOGIN: encryption not supported
				reply = bytes([1, 0, 6, 0, 1, 0xFF, 2])
			elif kind == 0x10:  # LOGIN7: LOGINACK, collation, DONE
				ack = b'\x01' + struct.pack('>I', 0x74000004) + name('sqlserver.py') + bytes(4)
				reply = b'\xad' + struct.pack('<H', len(ack)) + ack + b'\xe3\x08\x00\x07\x05' + COLLATION + b'\x00' + done(status=0)
			elif kind in (1, 3):
				try:
					with lock:
						reply = (batch if kind == 1 else call)(data)
				except (sqlite3.Error, KeyError) as error:
					text = str(error).encode('utf-16le')
					body = struct.pack('<iBBH', 50000, 1, 16, len(text) // 2) + text + bytes(6)
					reply = b'\xaa' + struct.pack('<H', len(body)) + body + done(status=2)
			else:
				continue
			for at in range(0, len(reply), 4088):
				part = reply[at:at + 4088]
				self.request.sendall(struct.pack('>BBHHBB', 4, at + 4088 >= len(reply), len(part) + 8, 0, 1, 0) + part)

if __name__ == '__main__':
	for path in sys.argv[2:]:
		load(path)
	socketserver.ThreadingTCPServer.allow_reuse_address = True
	socketserver.ThreadingTCPServer.daemon_threads = True
	socketserver.ThreadingTCPServer(('127.0.0.1', int(sys.argv[1])), Connection).serve_forever()
