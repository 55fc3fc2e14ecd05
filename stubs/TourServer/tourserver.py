#!/usr/bin/env python3
# Stand-in for the tour server (the game's server behind lanroLia_ShareTour.TOUR_SERVER_HTTP and
# TOUR_SERVER_API, the data package host of lanroLia_DataDownloader and the report host of
# lanroLia_IssueReporter): serves a folder on 127.0.0.1, plain HTTP and TLS on the same port (the
# code asks for some files over https). Everything it answers is computed from the folder:
#   Customers/<customer>/settings.xml, logo.png        the customer's account files
#   Customers/<customer>/<tour>/data.zip, media.xml     a cloud tour; files.xml (else computed from
#       data.zip), <tour>.jpg or any .jpg/.png (preview), tour.version (else 1), metadata.json
#       (options such as iOSSupported and language)
#   vrsuite/cv.dat                                      the current program version
#   Tours/data.zip, Tours/settings.xml                  the default data package
#   reports/                                            issue reports as they arrive
# It answers the online check, the customer lookup (vrsuite/srvrdt.php: a folder Customers/<id>),
# the tour lists (/api/tourlist/<customer>/xml3, /Customers/ListDirectories.php: the FTP era's list,
# where a tour is iOS compatible when the FTP upload left its flag file iOS.supported), the report page
# and /reports.html (the number of reports, a page to cut a value from); every other licence
# request (vrsuite/*.php) is refused; any other path is a file of the folder.
# The upload session API (lanroLia_TourUploadSession, under /api/): createsession (login, tourName:
# LOGIN_FAILED unless Customers/<login> exists, else a session id), session/metadata (option, value
# into the tour's metadata.json), session/upload/<id>/<file>/update (the body becomes
# Customers/<login>/<tour>/<file>), session/upload/<id>/account/<file>/update (Customers/<login>/<file>),
# finishsession (the tour's tour.version goes up by one; answers "<version>-<tour>") and
# session/deletetour (removes the tour's folder).
# It also stands in for the billing host of the location purchase (lanroLia_DataBase's
# PURCHASE_HOST_HTTP): billing/<user>.json is a buyer's account ({"price", "discount", "stepOne",
# "stepTwo", "panosNow"}); /LANROLIA/checkPrices.php answers its prices and the number of locations
# registered (billing/<user>.registered); /LANROLIA/registerPano.php keeps the order in
# billing/<user>.orders and answers unpaid, unless the file billing/<user>.paid exists (only a test
# writes it).
#   python3 tourserver.py --root DIR [--port 8480 (0: a free one)] [--rate BYTES_PER_SECOND_FOR_DATA_ZIP]
#       [--until-stdin-ends (a test's server: it ends with the process that started it)]
import argparse
import json
import os
import re
import shutil
import socket
import ssl
import subprocess
import sys
import tempfile
import threading
import time
import zipfile
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import urlparse, unquote, parse_qs, quote
from xml.sax.saxutils import escape, quoteattr

REFUSED = b"<response><responseType>-1</responseType><responseMessage>The licence server refuses this device.</responseMessage></response>"
# The files that the program leaves out of a tour's files.xml (lanroLia_ShareTour.blacklistRegexDataFiles).
NOT_LISTED = re.compile(r"\w*(media.xml|files.xml|cld.dat|.lock|.backup|Thumbs.db|.zip|.exe|.version|.lnk)$")


class Handler(BaseHTTPRequestHandler):
    root = "."
    rate = 0

    def reply(self, code, body, kind="text/plain"):
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        if self.command != "HEAD":
            self.wfile.write(body)

    def local(self, path):
        local = os.path.normpath(os.path.join(self.root, path.lstrip("/")))
        return local if local == self.root or local.startswith(self.root + os.sep) else None

    def base(self):
        return "http://" + (self.headers.get("Host") or "127.0.0.1")

    def route(self, form):
        url = urlparse(self.path)
        path = re.sub("/+", "/", unquote(url.path))
        query = {k: v[0] for k, v in parse_qs(url.query).items()}
        sys.stdout.write("%s %s\n" % (self.command, path))
        sys.stdout.flush()
        if path == "/onlinecheck/onlinecheck.php":
            return self.reply(200, ("onlineMiteTraCheck_%d" % int(time.time())).encode())
        if path == "/vrsuite/srvrdt.php":
            return self.reply(200, self.customer(form.get("cstmr", "")), "text/xml")
        if path in ("/LANROLIA/checkPrices.php", "/LANROLIA/registerPano.php"):
            return self.reply(200, self.billing(path, form))
        if path.startswith("/vrsuite/") and path.endswith(".php"):
            return self.reply(200, REFUSED, "text/xml")
        if path.startswith("/api/") and self.command == "POST":
            answer = self.session(path[len("/api"):], form)
            if answer is not None:
                return self.reply(200 if answer[0] else 404, answer[1])
        m = re.match(r"^/api/tourlist/([^/]+)/xml3$", path)
        if m:
            return self.reply(200, self.tourlist(m.group(1)), "text/xml")
        if path == "/Customers/ListDirectories.php":
            return self.reply(200, self.listing(query.get("dir", ""), query.get("mode", "")), "text/xml")
        if path == "/vrs_error_reporter/app_exception_reporter.php":
            return self.reply(200, self.report(form))
        if path == "/reports.html":
            return self.reply(200, ("<html><body>Reports received: <b>%d</b></body></html>" % len(self.reports())).encode(), "text/html")
        local = self.local(path)
        if local and os.path.basename(local) == "files.xml" and not os.path.isfile(local):
            zip_path = os.path.join(os.path.dirname(local), "data.zip")
            if os.path.isfile(zip_path):
                return self.reply(200, files_xml(zip_path), "text/xml")
        if not local or not os.path.isfile(local):
            return self.reply(404, b"Not Found")
        if os.path.basename(local) == "data.zip" and self.rate > 0:
            return self.send_slowly(local)
        with open(local, "rb") as f:
            return self.reply(200, f.read(), "application/octet-stream")

    sessions = {}

    def session(self, path, form):
        """The upload session API; None for a path it doesn't know."""
        if path == "/createsession":
            login, tour = form.get("login", ""), form.get("tourName", "")
            folder = self.local("/Customers/" + login)
            if not login or not folder or not os.path.isdir(folder) or not tour or self.local("/Customers/" + login + "/" + tour) is None:
                return True, b"LOGIN_FAILED"
            sid = "%s%d" % (re.sub(r"\W", "", login), len(Handler.sessions) + 1)
            Handler.sessions[sid] = (login, tour)
            return True, sid.encode()
        if path.rstrip("/") in ("/session/metadata", "/finishsession", "/session/deletetour"):
            known = Handler.sessions.get(form.get("sessionId") or form.get("sessionID") or "")
            if known is None:
                return True, b"NOTHING_DONE"
            tour = os.path.join(self.root, "Customers", known[0], known[1])
            if path.rstrip("/") == "/session/deletetour":
                shutil.rmtree(tour, ignore_errors=True)
                sys.stdout.write("tour deleted: Customers/%s/%s\n" % known)
                return True, b"DELETED"
            os.makedirs(tour, exist_ok=True)
            if path.rstrip("/") == "/session/metadata":
                meta = read_json(os.path.join(tour, "metadata.json"))
                meta[form.get("option", "")] = form.get("value", "")
                with open(os.path.join(tour, "metadata.json"), "w", encoding="utf-8") as f:
                    json.dump(meta, f)
                return True, b"OK"
            version = tour_version(tour) + 1 if os.path.isfile(os.path.join(tour, "tour.version")) else 1
            with open(os.path.join(tour, "tour.version"), "w") as f:
                f.write(str(version))
            sys.stdout.write("session finished: Customers/%s/%s version %d\n" % (known[0], known[1], version))
            return True, ("%d-%s" % (version, known[1])).encode()
        m = re.match(r"^/session/upload/([^/]+)/(account/)?([^/]+)/update$", path)
        if m:
            known = Handler.sessions.get(m.group(1))
            name = os.path.basename(m.group(3))
            if known is None or name in ("", ".", ".."):
                return False, b"NOTHING_DONE"
            folder = os.path.join(self.root, "Customers", known[0]) if m.group(2) else os.path.join(self.root, "Customers", known[0], known[1])
            os.makedirs(folder, exist_ok=True)
            with open(os.path.join(folder, name), "wb") as f:
                f.write(self.body)
            sys.stdout.write("upload stored: %s (%d bytes)\n" % (os.path.relpath(os.path.join(folder, name), self.root), len(self.body)))
            return True, b"UPLOADED"
        return None

    def send_slowly(self, local):
        size = os.path.getsize(local)
        self.send_response(200)
        self.send_header("Content-Type", "application/zip")
        self.send_header("Content-Length", str(size))
        self.end_headers()
        if self.command == "HEAD":
            return
        chunk = max(1, self.rate // 20)
        with open(local, "rb") as f:
            try:
                while True:
                    data = f.read(chunk)
                    if not data:
                        break
                    self.wfile.write(data)
                    time.sleep(len(data) / float(self.rate))
            except (BrokenPipeError, ConnectionResetError):
                sys.stdout.write("download of %s aborted by the client\n" % os.path.relpath(local, self.root))

    def customer(self, cstmr):
        """The customer lookup: an id names a folder Customers/<id> (any case), else it isn't registered."""
        folder = self.local("/Customers")
        found = ""
        if cstmr and folder and os.path.isdir(folder):
            found = next((d for d in sorted(os.listdir(folder)) if d.lower() == cstmr.lower() and os.path.isdir(os.path.join(folder, d))), "")
        return ("<response><responseType>1</responseType><responseMessage>%s</responseMessage>"
                "<cstmr>%s</cstmr><cstmrhost>%s</cstmrhost><listdirscript>%s</listdirscript></response>" % (
                    "Customer found" if found else "Customer not found", escape(found),
                    escape(self.base() + "/Customers/"), escape(self.base() + "/Customers/ListDirectories.php"))).encode()

    def tours(self, cstmr):
        folder = self.local("/Customers/" + cstmr)
        if not folder or not os.path.isdir(folder):
            return []
        return [(name, os.path.join(folder, name)) for name in sorted(os.listdir(folder)) if os.path.isdir(os.path.join(folder, name))]

    def tourlist(self, cstmr):
        items = []
        for name, folder in self.tours(cstmr):
            zip_path = os.path.join(folder, "data.zip")
            meta = read_json(os.path.join(folder, "metadata.json"))
            preview = preview_file(folder, name)
            url = self.base() + "/Customers/" + quote(cstmr) + "/" + quote(name)
            items.append('<tour name=%s path=%s is_viable="%s" filesize="%d"><tourVersion>%d</tourVersion>'
                         "<iOSSupported>%s</iOSSupported><previewImage>%s</previewImage><language>%s</language></tour>" % (
                             quoteattr(name), quoteattr(url), "true" if os.path.isfile(zip_path) else "false",
                             os.path.getsize(zip_path) if os.path.isfile(zip_path) else -1, tour_version(folder),
                             escape(str(meta.get("iOSSupported", "true")).lower()),
                             escape(url + "/" + quote(preview)) if preview else "", escape(meta.get("language", ""))))
        return ("<tours>%s</tours>" % "".join(items)).encode()

    def listing(self, directory, mode):
        if mode == "tours":
            # The FTP upload marks an iOS tour with the flag file iOS.supported (a session's metadata.json says it).
            ios = lambda folder: os.path.isfile(os.path.join(folder, "iOS.supported")) or \
                str(read_json(os.path.join(folder, "metadata.json")).get("iOSSupported", "false")).lower() == "true"
            return ("<tours>%s</tours>" % "".join(
                '<tour path=%s ioscompatible="%s"/>' % (quoteattr(directory + "/" + name), "true" if ios(folder) else "false")
                for name, folder in self.tours(directory))).encode()
        folder = self.local("/Customers/" + directory)
        names = sorted(n for n in os.listdir(folder) if os.path.isfile(os.path.join(folder, n))) if folder and os.path.isdir(folder) else []
        if folder and "files.xml" not in names and "data.zip" in names:
            names.append("files.xml")
        return ("<files>%s</files>" % "".join('<file filename=%s/>' % quoteattr(n) for n in names)).encode()

    def billing(self, path, form):
        """The purchase host: a known buyer's prices, and an order that stays unpaid."""
        user = form.get("user", "")
        account = read_json(self.local("/billing/%s.json" % user)) if re.match(r"^\d+$", user) else {}
        if not account:
            return b"F_unknown user"
        base = self.local("/billing/" + user)
        registered = open(base + ".registered").read().splitlines() if os.path.isfile(base + ".registered") else []
        if path.endswith("checkPrices.php"):
            return ("S_%s_%s_%d_%d_%d_%d" % (account.get("price", 0), account.get("discount", 0), len(registered),
                                             account.get("stepOne", 0), account.get("stepTwo", 0), account.get("panosNow", 0))).encode()
        order = "%s %s %s\n" % (form.get("key", ""), form.get("price", ""), form.get("boughtInBundle", ""))
        with open(base + ".orders", "a") as f:
            f.write(order)
        if not os.path.isfile(base + ".paid"):
            return ("F_unpaid: the order of %s for %s EUR is not paid" % (form.get("key", ""), form.get("price", ""))).encode()
        with open(base + ".registered", "a") as f:
            f.write(order)
        return b"S_registered"

    def reports(self):
        folder = self.local("/reports")
        return sorted(os.listdir(folder)) if folder and os.path.isdir(folder) else []

    def report(self, form):
        folder = self.local("/reports")
        os.makedirs(folder, exist_ok=True)
        name = "report_%d_%d.txt" % (int(time.time() * 1000), len(self.reports()) + 1)
        part = folder + ".part"
        with open(part, "w", encoding="utf-8") as f:
            for key in ("error_message", "version", "liecense_name", "stacktrace"):
                f.write("%s: %s\n" % (key, form.get(key, "")))
        os.replace(part, os.path.join(folder, name))
        sys.stdout.write("report stored: reports/%s\n" % name)
        sys.stdout.flush()
        return b"Report received"

    body = b""

    def do_GET(self):
        self.route({})

    def do_HEAD(self):
        self.route({})

    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        if "chunked" in (self.headers.get("Transfer-Encoding") or ""):
            body = b""
            while True:
                size = int(self.rfile.readline().split(b";")[0].strip() or b"0", 16)
                if size == 0:
                    self.rfile.readline()
                    break
                body += self.rfile.read(size)
                self.rfile.readline()
        else:
            body = self.rfile.read(length)
        self.body = body
        form = {}
        if "x-www-form-urlencoded" in (self.headers.get("Content-Type") or ""):
            form = {k: v[0] for k, v in parse_qs(body.decode("utf-8", "replace"), keep_blank_values=True).items()}
        self.route(form)

    def log_message(self, format, *args):
        pass


def read_json(path):
    try:
        with open(path, encoding="utf-8") as f:
            return json.load(f)
    except (OSError, ValueError):
        return {}


def tour_version(folder):
    try:
        with open(os.path.join(folder, "tour.version")) as f:
            return int(f.read().strip())
    except (OSError, ValueError):
        return 1


def preview_file(folder, name):
    files = sorted(os.listdir(folder))
    for wanted in (name + ".jpg", "preview.jpg", "Preview.jpg"):
        if wanted in files:
            return wanted
    return next((f for f in files if f.lower().endswith((".jpg", ".jpeg", ".png"))), "")


def files_xml(zip_path):
    """The tour's files.xml as the program writes it (paths from the tour folder, sizes in bytes), from data.zip."""
    with zipfile.ZipFile(zip_path) as z:
        entries = ['<file path=%s size="%d" />' % (quoteattr("/" + i.filename), i.file_size)
                   for i in z.infolist() if not i.is_dir() and not NOT_LISTED.search(i.filename)]
    return ('\ufeff<?xml version="1.0" encoding="utf-8"?>\n<data>%s</data>' % "".join(entries)).encode("utf-8")


class Server(ThreadingHTTPServer):
    """Plain HTTP, or TLS when the client's first byte opens a TLS handshake."""
    daemon_threads = True
    tls = None

    def finish_request(self, request, client_address):
        try:
            first = request.recv(1, socket.MSG_PEEK)
            if first == b"\x16" and self.tls is not None:
                request = self.tls.wrap_socket(request, server_side=True)
        except (OSError, ssl.SSLError):
            return
        super().finish_request(request, client_address)


def tls_context():
    """A throw-away self-signed certificate for 127.0.0.1 (the code's https requests don't check it)."""
    folder = tempfile.mkdtemp(prefix="tourserver-")
    cert, key = os.path.join(folder, "cert.pem"), os.path.join(folder, "key.pem")
    try:
        subprocess.run(["openssl", "req", "-x509", "-newkey", "rsa:2048", "-nodes", "-days", "2", "-subj", "/CN=127.0.0.1",
                        "-keyout", key, "-out", cert], check=True, capture_output=True)
        context = ssl.SSLContext(ssl.PROTOCOL_TLS_SERVER)
        context.load_cert_chain(cert, key)
        return context
    except (OSError, subprocess.CalledProcessError, ssl.SSLError) as e:
        sys.stdout.write("no TLS (%s)\n" % e)
        return None
    finally:
        shutil.rmtree(folder, ignore_errors=True)


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("--root", default=".")
    parser.add_argument("--port", type=int, default=8480)
    parser.add_argument("--rate", type=int, default=0, help="bytes per second for data.zip downloads (0: no limit)")
    parser.add_argument("--until-stdin-ends", action="store_true")
    args = parser.parse_args()
    Handler.root = os.path.abspath(args.root)
    Handler.rate = args.rate
    server = Server(("127.0.0.1", args.port), Handler)
    server.tls = tls_context()
    sys.stdout.write("tour server on http://127.0.0.1:%d serving %s\n" % (server.server_address[1], Handler.root))
    sys.stdout.flush()
    if args.until_stdin_ends:
        threading.Thread(target=lambda: (sys.stdin.read(), os._exit(0)), daemon=True).start()
    server.serve_forever()


if __name__ == "__main__":
    main()
