#!/usr/bin/env python3
"""Stand-in for the licence server that BlingLicensing.CheckLicense asks (GET ?mid=MACHINE&pid=PRODUCT).

It always refuses: every answer is a BlingLicenseResponse whose Status.Code is "Failure" and that
holds no feature, so the program keeps running as an unlicensed copy.

  python3 stubs/LicenseServer/server.py [--port 8651]
"""
import argparse
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        q = urllib.parse.parse_qs(urllib.parse.urlsplit(self.path).query)
        body = ('<?xml version="1.0" encoding="utf-8"?>\n'
                '<BlingLicenseResponse>'
                '<Status><Code>Failure</Code><Message>No licence is held for this machine and product %s.</Message></Status>'
                '<MachineID>%s</MachineID>'
                '<Features><FeatureNames /></Features>'
                '</BlingLicenseResponse>' % (escape(q.get('pid', [''])[0]), escape(q.get('mid', [''])[0])))
        data = body.encode('utf-8')
        self.send_response(200)
        self.send_header('Content-Type', 'text/xml; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, fmt, *args):
        pass


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument('--port', type=int, default=8651)
    a = ap.parse_args()
    server = ThreadingHTTPServer(('127.0.0.1', a.port), Handler)
    print('listening on http://127.0.0.1:%d/' % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
