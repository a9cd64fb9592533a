#!/usr/bin/env python3
"""Stand-in for the licence server, which cannot be had here.

It listens on 127.0.0.1 at the port given on the command line and refuses every request with
HTTP 403 and a short message, so no licence is ever issued. Point the program at it with the
LicenseServer setting, e.g. http://127.0.0.1:8765/license.

    python3 stubs/license-server.py 8765
"""
import sys
from http.server import BaseHTTPRequestHandler, HTTPServer

MESSAGE = "Licencia denegada: este servidor no emite licencias".encode("utf-8")


class RefusingHandler(BaseHTTPRequestHandler):
    def refuse(self):
        length = int(self.headers.get("Content-Length") or 0)
        self.rfile.read(length)
        self.send_response(403)
        self.send_header("Content-Type", "text/plain; charset=utf-8")
        self.send_header("Content-Length", str(len(MESSAGE)))
        self.end_headers()
        self.wfile.write(MESSAGE)

    do_GET = refuse
    do_POST = refuse


if __name__ == "__main__":
    HTTPServer(("127.0.0.1", int(sys.argv[1])), RefusingHandler).serve_forever()
