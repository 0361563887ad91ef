#!/usr/bin/env python3
# Stand-in for the file-update server (proxy API), not the real service: serves the files under --root over the endpoints ProxyApiService calls.
#
# Layout: --root DIR holds one subfolder per folder handle the program sorts by: Manuals/,
# Firmware/, Installer/ (files directly inside; a .zip is unzipped by the program).
# Endpoints (any path prefix before them is accepted; the base URL setting has no trailing slash):
#   GET  <base>/metadata/all    -> [FileUpdate, ...]                  (needs header X-API-KEY)
#   POST <base>/updates/check   {"FileUpdates": [FileUpdate, ...]}    (needs header X-API-KEY)
#                               -> {"fileUpdates": [changed FileUpdate, ...]}
#   GET  /files/<folder>/<name>?token=...  -> file bytes (the downloadURL; the program sends no key
#                               header here, so the URL carries its own token)
# FileUpdate: {"fileId", "fileName", "parentFolderName": "<root name>:<folder>",
#              "lastUpdated": ISO 8601 mtime, "mimeType", "downloadURL"}
# Usage: python3 server.py --root DIR --key KEY [--port 5080]
import argparse
import hashlib
import hmac
import json
import mimetypes
import os
from datetime import datetime, timezone
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote, unquote, urlsplit


def token(key, folder, name):
    return hmac.new(key.encode(), f"{folder}/{name}".encode(), hashlib.sha256).hexdigest()[:32]


def file_id(folder, name):
    return hashlib.sha1(f"{folder}/{name}".encode()).hexdigest()


def current_files(root, key, host):
    files = []
    root_name = os.path.basename(os.path.abspath(root))
    for folder in sorted(os.listdir(root)):
        folder_path = os.path.join(root, folder)
        if not os.path.isdir(folder_path):
            continue
        for name in sorted(os.listdir(folder_path)):
            path = os.path.join(folder_path, name)
            if not os.path.isfile(path):
                continue
            mtime = datetime.fromtimestamp(int(os.stat(path).st_mtime), timezone.utc)
            files.append({
                "fileId": file_id(folder, name),
                "fileName": name,
                "parentFolderName": f"{root_name}:{folder}",
                "lastUpdated": mtime.isoformat(),
                "mimeType": mimetypes.guess_type(name)[0] or "application/octet-stream",
                "downloadURL": f"http://{host}/files/{quote(folder)}/{quote(name)}"
                               f"?token={token(key, folder, name)}",
            })
    return files


def changed_files(current, client_files):
    # The newest time the client holds per file id (it may hold older copies of a record too).
    known = {}
    for f in client_files or []:
        when = datetime.fromisoformat(f.get("lastUpdated") or "0001-01-01T00:00:00+00:00").timestamp()
        known[f.get("fileId")] = max(when, known.get(f.get("fileId"), when))
    return [f for f in current
            if f["fileId"] not in known
            or datetime.fromisoformat(f["lastUpdated"]).timestamp() > known[f["fileId"]]]


class Handler(BaseHTTPRequestHandler):
    def send_json(self, status, value):
        body = json.dumps(value).encode()
        self.send_response(status)
        self.send_header("Content-Type", "application/json; charset=utf-8")
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def authorized(self):
        if self.headers.get("X-API-KEY") == self.server.key:
            return True
        self.send_json(401, {"error": "missing or wrong X-API-KEY"})
        return False

    def files(self):
        host = self.headers.get("Host") or f"127.0.0.1:{self.server.server_port}"
        return current_files(self.server.root, self.server.key, host)

    def do_GET(self):
        url = urlsplit(self.path)
        if url.path.rstrip("/").endswith("/metadata/all"):
            if self.authorized():
                self.send_json(200, self.files())
            return
        parts = url.path.split("/")
        if len(parts) == 4 and parts[1] == "files":
            folder, name = unquote(parts[2]), unquote(parts[3])
            given = parse_qs(url.query).get("token", [""])[0]
            if not hmac.compare_digest(given, token(self.server.key, folder, name)) and not self.authorized():
                return
            path = os.path.join(self.server.root, folder, name)
            if "/" in folder + name or not os.path.isfile(path):
                self.send_json(404, {"error": "no such file"})
                return
            with open(path, "rb") as f:
                data = f.read()
            self.send_response(200)
            self.send_header("Content-Type", mimetypes.guess_type(name)[0] or "application/octet-stream")
            self.send_header("Content-Length", str(len(data)))
            self.end_headers()
            self.wfile.write(data)
            return
        self.send_json(404, {"error": "unknown path"})

    def do_POST(self):
        length = int(self.headers.get("Content-Length") or 0)
        body = self.rfile.read(length) if length else b""
        if not urlsplit(self.path).path.rstrip("/").endswith("/updates/check"):
            self.send_json(404, {"error": "unknown path"})
            return
        if not self.authorized():
            return
        try:
            request = json.loads(body or b"{}")
            client_files = request.get("FileUpdates", request.get("fileUpdates"))
            self.send_json(200, {"fileUpdates": changed_files(self.files(), client_files)})
        except (ValueError, AttributeError, TypeError) as e:
            self.send_json(400, {"error": str(e)})


def main():
    parser = argparse.ArgumentParser(description="Stand-in for the file-update server (proxy API).")
    parser.add_argument("--port", type=int, default=5080)
    parser.add_argument("--root", required=True, help="folder whose subfolders (Manuals, Firmware, Installer) are served")
    parser.add_argument("--key", required=True, help="expected X-API-KEY value")
    args = parser.parse_args()
    server = ThreadingHTTPServer(("127.0.0.1", args.port), Handler)
    server.root, server.key = os.path.abspath(args.root), args.key
    print(f"proxy-api stand-in on http://127.0.0.1:{server.server_port} serving {server.root}", flush=True)
    server.serve_forever()


if __name__ == "__main__":
    main()
