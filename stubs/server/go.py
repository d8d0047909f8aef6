#!/usr/bin/env python3
# Stands in for the maker's download server (go/go.php, the "Default (PSPVC)" entry; tools/servers.xml points PSPVC
# at it): /go/go.php?check=2006&site=<video page URL> answers with the bytes of that URL, fetched here; only
# addresses on 127.0.0.1 are fetched. Other paths serve the files of the folder given, so videos can be put on
# loopback; "?rate=N" on such a file sends it at N bytes a second. Binds 127.0.0.1 only.
# Usage: go.py [folder] [port]   (folder: the current one, port: 8406)
import functools, http.server, shutil, sys, time, urllib.error, urllib.parse, urllib.request


class Site(http.server.SimpleHTTPRequestHandler):
	def do_GET(self):
		url = urllib.parse.urlsplit(self.path)
		query = urllib.parse.parse_qs(url.query)
		self.rate = int(query.get('rate', ['0'])[0])
		if url.path != '/go/go.php':
			return super().do_GET()
		page = query.get('site', [''])[0]
		if urllib.parse.urlsplit(page).hostname != '127.0.0.1':
			return self.send_error(403, 'only 127.0.0.1 is fetched here')
		try:
			video = urllib.request.urlopen(page, timeout=30)
		except (urllib.error.URLError, ValueError) as e:
			return self.send_error(getattr(e, 'code', 502), str(e))
		with video:
			self.send_response(200)
			self.send_header('Content-Type', video.headers.get('Content-Type', 'application/octet-stream'))
			if video.headers.get('Content-Length'):
				self.send_header('Content-Length', video.headers['Content-Length'])
			self.end_headers()
			self.copyfile(video, self.wfile)

	def copyfile(self, source, target):
		if not self.rate:
			return shutil.copyfileobj(source, target)
		chunk = max(1, self.rate // 10)
		while True:
			data = source.read(chunk)
			if not data:
				return
			target.write(data)
			target.flush()
			time.sleep(0.1)


if __name__ == '__main__':
	folder = sys.argv[1] if len(sys.argv) > 1 else '.'
	port = int(sys.argv[2]) if len(sys.argv) > 2 else 8406
	server = http.server.ThreadingHTTPServer(('127.0.0.1', port), functools.partial(Site, directory=folder))
	print('PSPVC download server on http://127.0.0.1:%d/go/go.php, serving %s' % (port, folder), flush=True)
	server.serve_forever()
