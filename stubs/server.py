#!/usr/bin/env python3
"""Stand-in for the maker's server (can't be had here): serves a folder on 127.0.0.1.

/Packages is the catalogue built from the package zips in the folder: one entry per zip, read
from the package's meta file (Name>Version>Author>Type>Description>DownloadLink>HelpLink) with
the download link pointing at the zip here; entries are joined by '<'. Every other file, such as
Version.txt, is served by name.

Usage: server.py FOLDER PORT
"""
import functools
import http.server
import os
import sys
import zipfile


class Handler(http.server.SimpleHTTPRequestHandler):
    def do_GET(self):
        if self.path != "/Packages":
            return super().do_GET()
        entries = []
        for name in sorted(os.listdir(self.directory)):
            if name.endswith(".zip"):
                with zipfile.ZipFile(os.path.join(self.directory, name)) as package:
                    meta = next(n for n in package.namelist() if n.endswith(".meta"))
                    fields = package.read(meta).decode("utf-8-sig").split(">")
                link = "http://127.0.0.1:%d/%s" % (self.server.server_port, name)
                entries.append(">".join(fields[:5] + [link, fields[6]]))
        body = "<".join(entries).encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Length", str(len(body)))
        self.end_headers()
        self.wfile.write(body)


if __name__ == "__main__":
    folder, port = sys.argv[1], int(sys.argv[2])
    http.server.ThreadingHTTPServer(("127.0.0.1", port), functools.partial(Handler, directory=folder)).serve_forever()
