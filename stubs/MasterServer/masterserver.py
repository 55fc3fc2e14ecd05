#!/usr/bin/env python3
# Stand-in for the engine's master server (the host list of the legacy networking's MasterServer,
# stubs/UnityEngine/LegacyNetwork.cs): a game's server, so a plain one. TCP, one tab-separated line a
# request, each answer ends with an empty line:
#   REGISTER type name comment port limit players passworded guid  -> OK; the host (at the address the
#       connection comes from) stays listed while this connection stays open
#   LIST type  -> one line a host of that type: ip type name comment port limit players passworded guid
# Usage: masterserver.py [--host 127.0.0.1] [--port 23466] [--until-stdin-ends]
import argparse, socketserver, sys, threading

hosts = {}
lock = threading.Lock()


class Handler(socketserver.StreamRequestHandler):
    def handle(self):
        try:
            for raw in self.rfile:
                fields = raw.decode("utf-8").rstrip("\r\n").split("\t")
                if fields[0] == "REGISTER" and len(fields) == 9:
                    with lock:
                        hosts[self] = [self.client_address[0]] + fields[1:]
                    print("registered %s at %s:%s" % (fields[2], self.client_address[0], fields[4]), flush=True)
                    answer = "OK\n"
                elif fields[0] == "LIST" and len(fields) == 2:
                    with lock:
                        answer = "".join("\t".join(h) + "\n" for h in hosts.values() if h[1] == fields[1])
                else:
                    answer = "ERROR\n"
                self.wfile.write((answer + "\n").encode("utf-8"))
        except OSError:
            pass
        finally:
            with lock:
                if hosts.pop(self, None):
                    print("unregistered a host from %s" % self.client_address[0], flush=True)


class Server(socketserver.ThreadingTCPServer):
    daemon_threads = True
    allow_reuse_address = True


if __name__ == "__main__":
    parser = argparse.ArgumentParser()
    parser.add_argument("--host", default="127.0.0.1")
    parser.add_argument("--port", type=int, default=23466)
    parser.add_argument("--until-stdin-ends", action="store_true")
    args = parser.parse_args()
    server = Server((args.host, args.port), Handler)
    print("master server on %s:%d" % server.server_address, flush=True)
    if args.until_stdin_ends:
        threading.Thread(target=server.serve_forever, daemon=True).start()
        sys.stdin.read()
    else:
        server.serve_forever()
