#!/usr/bin/env python3
"""Stand-in for the app's server (http://newsar.example:8080//NewsPaper/...).

The program reaches it as a proxy (http_proxy=http://127.0.0.1:PORT), so requests come in proxy
form, the full address in the request line. It serves a data folder: issues/*.json, one issue
each, and images/. Its licence service (Time/time.jsp) always refuses: the limit it answers is
already past. Each request's path and form fields are logged to standard error.

Usage: server.py PORT [DATA]   (PORT 0 picks a free port; the first line printed is the port)
"""
import json
import os
import sys
import time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qsl, urlsplit

DATA = sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), "data")
LISTED = ("issue_number", "issue_id", "issue_name", "create_time", "modify_time")


def issues():
    """Every issue of the data folder, newest first."""
    folder = os.path.join(DATA, "issues")
    found = []
    for name in os.listdir(folder):
        if name.endswith(".json"):
            with open(os.path.join(folder, name), encoding="utf-8") as f:
                found.append(json.load(f))
    return sorted(found, key=lambda issue: issue["create_time"], reverse=True)


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        self.serve({})

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get("Content-Length", 0))).decode("utf-8")
        self.serve(dict(parse_qsl(body)))

    def serve(self, form):
        url = urlsplit(self.path)
        query = "?" + url.query if url.query else ""
        sys.stderr.write(url.path + query + " " + json.dumps(form, ensure_ascii=False) + "\n")
        if url.path.endswith("/mInterface/GetLastIssue"):
            found = [i for i in issues() if "issue_id" not in form or str(i["issue_id"]) == form["issue_id"]]
            return self.answer({"code": 0, "obj": found[0]}) if found else self.missing()
        if url.path.endswith("/mInterface/GetAllIssue"):
            start, count = int(form.get("start", 0)), int(form.get("count", 10))
            listed = [{key: i[key] for key in LISTED} for i in issues()[start:start + count]]
            return self.answer({"code": 0, "model": listed})
        if url.path.endswith("/Upload/Image.jsp"):
            name = os.path.basename(dict(parse_qsl(url.query)).get("image", ""))
            path = os.path.join(DATA, "images", name)
            if not name or not os.path.isfile(path):
                return self.missing()
            with open(path, "rb") as f:
                return self.send(200, f.read(), "application/octet-stream")
        if url.path.endswith("/Time/time.jsp"):
            return self.answer({"code": 0, "time": int(time.time()) - 86400})
        self.missing()

    def answer(self, value):
        self.send(200, json.dumps(value, ensure_ascii=False).encode("utf-8"), "application/json; charset=utf-8")

    def missing(self):
        self.send(404, b"not found", "text/plain")

    def send(self, code, body, kind):
        self.send_response(code)
        self.send_header("Content-Type", kind)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    server = ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 0), Handler)
    print(server.server_address[1], flush=True)
    server.serve_forever()
