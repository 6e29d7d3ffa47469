#!/usr/bin/env python3
"""Stand-in for a TSA server (RFC 3161 over HTTP) for the TSA client; openssl's `ts -reply` does the real work.

On start it makes a root CA, a subordinate CA and a TSA certificate in a temporary folder, then answers each POST to /tsa
(also one sent through a proxy, with an absolute URI) with openssl's DER reply, application/timestamp-reply.
Usage: tsa_server.py [PORT] [--user NAME --password PASSWORD]   (PORT: by default the one in the settings)
"""
import argparse
import base64
import http.server
import os
import signal
import subprocess
import sys
import tempfile
import urllib.parse
import xml.etree.ElementTree as ET

HERE = os.path.dirname(os.path.abspath(__file__))
CONFIG = os.path.join(HERE, "tsa.cnf")
SETTINGS = os.path.join(HERE, "..", "src", "TsaClientApplication", "Time-Stamp konfiguracija.txt")


def openssl(*args):
    subprocess.run(["openssl", *args, "-config", CONFIG], check=True, capture_output=True)


def make_certificates(folder):
    def path(name):
        return os.path.join(folder, name)

    def issue(name, subject, issuer, extensions):
        openssl("req", "-new", "-newkey", "rsa:2048", "-nodes", "-keyout", path(name + ".key"),
                "-subj", subject, "-out", path(name + ".csr"))
        signing = ["-signkey", path(name + ".key")] if issuer is None else \
            ["-CA", path(issuer + ".pem"), "-CAkey", path(issuer + ".key"), "-CAcreateserial"]
        subprocess.run(["openssl", "x509", "-req", "-in", path(name + ".csr"), "-days", "365", "-sha256",
                        *signing, "-extfile", CONFIG, "-extensions", extensions, "-out", path(name + ".pem")],
                       check=True, capture_output=True)

    issue("root", "/C=RS/O=TSA stand-in/CN=TSA stand-in Root CA", None, "v3_ca")
    issue("sub", "/C=RS/O=TSA stand-in/CN=TSA stand-in Sub CA", "root", "v3_ca")
    issue("tsa", "/C=RS/O=TSA stand-in/CN=TSA stand-in", "sub", "v3_tsa")
    with open(path("chain.pem"), "w") as chain:
        for name in ("sub", "root"):
            with open(path(name + ".pem")) as pem:
                chain.write(pem.read())
    with open(path("tsaserial"), "w") as serial:
        serial.write("01\n")


def settings_port():
    for add in ET.parse(SETTINGS).getroot().iter("add"):
        if add.get("key") == "TsaServerAddress":
            return urllib.parse.urlparse(add.get("value").split(";")[0]).port


class Handler(http.server.BaseHTTPRequestHandler):
    credentials = None

    def do_POST(self):
        query = self.rfile.read(int(self.headers.get("Content-Length", 0)))
        if urllib.parse.urlparse(self.path).path != "/tsa":
            self.send_error(404)
            return
        if self.credentials and self.headers.get("Authorization") != "Basic " + self.credentials:
            self.send_response(401)
            self.send_header("WWW-Authenticate", 'Basic realm="TSA"')
            self.send_header("Content-Length", "0")
            self.end_headers()
            return
        with tempfile.TemporaryDirectory() as folder:
            query_file, reply_file = os.path.join(folder, "q.tsq"), os.path.join(folder, "r.tsr")
            with open(query_file, "wb") as f:
                f.write(query)
            openssl("ts", "-reply", "-queryfile", query_file, "-out", reply_file)
            with open(reply_file, "rb") as f:
                reply = f.read()
        self.send_response(200)
        self.send_header("Content-Type", "application/timestamp-reply")
        self.send_header("Content-Length", str(len(reply)))
        self.end_headers()
        self.wfile.write(reply)


def main():
    parser = argparse.ArgumentParser()
    parser.add_argument("port", nargs="?", type=int, default=settings_port())
    parser.add_argument("--user")
    parser.add_argument("--password")
    args = parser.parse_args()
    if args.user is not None:
        Handler.credentials = base64.b64encode(f"{args.user}:{args.password}".encode()).decode()
    signal.signal(signal.SIGTERM, lambda *_: sys.exit(0))  # so that the temporary folder is removed
    with tempfile.TemporaryDirectory() as folder:
        make_certificates(folder)
        os.environ["TSA_DIR"] = folder
        server = http.server.ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
        print(f"TSA stand-in on http://127.0.0.1:{args.port}/tsa", flush=True)
        server.serve_forever()


if __name__ == "__main__":
    main()
