#!/usr/bin/env python3
"""Stand-in for the video site that the site plug-in (ValleTec.Downloaders.dll) searches and reads.

Serves the video files of one folder on 127.0.0.1:
  /search?q=WORDS&page=N  result list (10 a page) of the videos whose file name holds every word
  /watch/NAME             the page of one video: <title> and <video src="/media/FILE">
  /media/FILE             the file itself (GET with Range, HEAD)

  python3 stubs/TestVideoSite/site.py --root FOLDER [--port 8650]
"""
import argparse
import html
import os
import re
import sys
import urllib.parse
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer

VIDEO_EXTS = ('.mp4', '.flv', '.webm', '.mkv', '.avi', '.mov', '.3gp')
PAGE_SIZE = 10


def videos(root):
    return sorted(f for f in os.listdir(root) if f.lower().endswith(VIDEO_EXTS))


def title_of(name):
    return os.path.splitext(name)[0].replace('_', ' ')


class Handler(BaseHTTPRequestHandler):
    root = '.'

    def send_text(self, body, code=200, extra=()):
        data = body.encode('utf-8')
        self.send_response(code)
        self.send_header('Content-Type', 'text/html; charset=utf-8')
        self.send_header('Content-Length', str(len(data)))
        for k, v in extra:
            self.send_header(k, v)
        self.end_headers()
        if self.command != 'HEAD':
            self.wfile.write(data)

    def do_HEAD(self):
        self.do_GET()

    def do_GET(self):
        url = urllib.parse.urlsplit(self.path)
        path = urllib.parse.unquote(url.path)
        if path == '/search':
            q = urllib.parse.parse_qs(url.query)
            words = q.get('q', [''])[0].lower().split()
            page = max(1, int(q.get('page', ['1'])[0]))
            found = [f for f in videos(self.root) if all(w in f.lower() for w in words)]
            rows = ''.join('<div class="result"><a href="/watch/%s">%s</a><p>%s</p></div>\n' % (
                urllib.parse.quote(os.path.splitext(f)[0]), html.escape(title_of(f)), html.escape(f))
                for f in found[(page - 1) * PAGE_SIZE:page * PAGE_SIZE])
            self.send_text('<html><body><span class="total">%d</span>\n%s</body></html>' % (len(found), rows))
        elif path.startswith('/watch/'):
            stem = path[len('/watch/'):]
            match = [f for f in videos(self.root) if os.path.splitext(f)[0] == stem]
            if not match:
                return self.send_text('not found', 404)
            self.send_text('<html><head><title>%s</title></head><body><video src="/media/%s"></video></body></html>' % (
                html.escape(title_of(match[0])), urllib.parse.quote(match[0])),
                extra=[('Set-Cookie', 'session=%s; Path=/' % os.urandom(8).hex())])
        elif path.startswith('/media/'):
            name = os.path.basename(path)
            full = os.path.join(self.root, name)
            if name not in videos(self.root):
                return self.send_text('not found', 404)
            size = os.path.getsize(full)
            start, end = 0, size - 1
            rng = re.match(r'bytes=(\d*)-(\d*)$', self.headers.get('Range', ''))
            if rng and (rng.group(1) or rng.group(2)):
                if rng.group(1):
                    start = int(rng.group(1))
                    if rng.group(2):
                        end = min(int(rng.group(2)), size - 1)
                else:
                    start = max(0, size - int(rng.group(2)))
                self.send_response(206)
                self.send_header('Content-Range', 'bytes %d-%d/%d' % (start, end, size))
            else:
                self.send_response(200)
            self.send_header('Content-Type', 'video/mp4')
            self.send_header('Accept-Ranges', 'bytes')
            self.send_header('Content-Length', str(end - start + 1))
            self.end_headers()
            if self.command == 'HEAD':
                return
            with open(full, 'rb') as f:
                f.seek(start)
                left = end - start + 1
                while left > 0:
                    chunk = f.read(min(65536, left))
                    if not chunk:
                        break
                    self.wfile.write(chunk)
                    left -= len(chunk)
        else:
            self.send_text('not found', 404)

    def log_message(self, fmt, *args):
        pass


def main():
    ap = argparse.ArgumentParser()
    ap.add_argument('--root', required=True)
    ap.add_argument('--port', type=int, default=8650)
    a = ap.parse_args()
    Handler.root = a.root
    server = ThreadingHTTPServer(('127.0.0.1', a.port), Handler)
    print('listening on http://127.0.0.1:%d/' % server.server_address[1], flush=True)
    server.serve_forever()


if __name__ == '__main__':
    main()
