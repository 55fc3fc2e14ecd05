#!/usr/bin/env python3
# Stand-in for the tour server (the game's server behind lanroLia_ShareTour.TOUR_SERVER_HTTP and
# TOUR_SERVER_API): serves a folder on 127.0.0.1. It answers the online check and refuses every
# licence request (vrsuite/*.php); any other path is a file of the folder.
#   python3 tourserver.py --root DIR [--port 8480]
import argparse
import os
import sys
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, unquote

REFUSED = b"<response><responseType>-1</responseType><responseMessage>The licence server refuses this device.</responseMessage></response>"


class Handler(BaseHTTPRequestHandler):
    root = "."

    def reply(self, code, body, kind="text/plain"):
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(body)

    def route(self):
        path = unquote(urlparse(self.path).path)
        sys.stdout.write("%s %s\n" % (self.command, path))
        sys.stdout.flush()
        if path == "/onlinecheck/onlinecheck.php":
            return self.reply(200, ("onlineMiteTraCheck_%d" % int(time.time())).encode())
        if path.startswith("/vrsuite/"):
            return self.reply(200, REFUSED, "text/xml")
        local = os.path.normpath(os.path.join(self.root, path.lstrip("/")))
        if not local.startswith(os.path.normpath(self.root)) or not os.path.isfile(local):
            return self.reply(404, b"Not Found")
        with open(local, "rb") as f:
            return self.reply(200, f.read(), "application/octet-stream")

    def do_GET(self):
        self.route()

    def do_HEAD(self):
        self.route()

    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        self.rfile.read(length)
        self.route()

    def log_message(self, format, *args):
        pass


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--root", default=".")
    parser.add_argument("--port", type=int, default=8480)
    args = parser.parse_args()
    Handler.root = os.path.abspath(args.root)
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    sys.stdout.write("tour server on http://127.0.0.1:%d serving %s\n" % (args.port, Handler.root))
    sys.stdout.flush()
    server.serve_forever()


if __name__ == "__main__":
    main()
