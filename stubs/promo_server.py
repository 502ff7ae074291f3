# Stand-in for the maker's promo server: answers POST /promo with a banner image and link, and serves the image.
# Usage: python3 stubs/promo_server.py PORT   (listens on 127.0.0.1:PORT; standard library only)
import json
import struct
import sys
import zlib
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer


def make_png(width=4, height=2):
    def chunk(kind, data):
        body = kind + data
        return struct.pack(">I", len(data)) + body + struct.pack(">I", zlib.crc32(body) & 0xFFFFFFFF)

    rows = b"".join(b"\x00" + bytes([200, 80, 40]) * width for _ in range(height))
    header = struct.pack(">IIBBBBB", width, height, 8, 2, 0, 0, 0)
    return (b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", header) + chunk(b"IDAT", zlib.compress(rows))
            + chunk(b"IEND", b""))


PNG = make_png()


class Handler(BaseHTTPRequestHandler):
    def log_message(self, format, *args):
        pass

    def send(self, status, content_type, body):
        self.send_response(status)
        self.send_header("Content-Type", content_type)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def do_POST(self):
        if self.path != "/promo":
            self.send(404, "text/plain", b"not found")
            return
        body = self.rfile.read(int(self.headers.get("Content-Length") or 0)).decode("utf-8", "replace")
        print("promo request: " + body.replace("\r", " ").replace("\n", " "), flush=True)
        # The image is named by the host the game asked for, so the game's host map reaches it too.
        host = self.headers.get("Host") or self.server.address
        answer = {"img": "http://%s/promo.png" % host, "url": "http://fenladex.example/promo"}
        self.send(200, "application/json", json.dumps(answer).encode("utf-8"))

    def do_GET(self):
        if self.path == "/promo.png":
            self.send(200, "image/png", PNG)
        else:
            self.send(404, "text/plain", b"not found")


def main():
    port = int(sys.argv[1])
    server = ThreadingHTTPServer(("127.0.0.1", port), Handler)
    server.address = "127.0.0.1:%d" % port
    print("promo server listening on 127.0.0.1:%d" % port, flush=True)
    try:
        server.serve_forever()
    except KeyboardInterrupt:
        pass


if __name__ == "__main__":
    main()
