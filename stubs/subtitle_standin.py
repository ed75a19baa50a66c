#!/usr/bin/env python3
"""Stand-in for the subtitle server's XML-RPC API (not the real server), on 127.0.0.1: LogIn,
SearchSubtitles, DownloadSubtitles, LogOut. It answers from a folder of subtitle files named
<moviehash>.<sublanguageid>.<format>, for example 8e245d9679d31e12.eng.srt.

Usage: python3 subtitle_standin.py [port] [folder]   (defaults: 18732, the current folder)
"""
import base64
import gzip
import os
import sys
import uuid
from xmlrpc.server import SimpleXMLRPCServer

HERE = os.path.dirname(os.path.abspath(__file__))
MAP = os.path.join(HERE, '..', '004_WebUtils', 'src', 'SubtitleClient', 'LanguageMap.txt')


def two_letter_codes():
    codes = {}
    with open(MAP, encoding='utf-8') as f:
        for line in f:
            parts = line.rstrip('\n').split('\t')
            if len(parts) == 3:
                codes[parts[1]] = parts[2]
    return codes


class SubtitleServer:
    def __init__(self, folder):
        self.folder = folder
        self.tokens = set()
        self.iso639 = two_letter_codes()

    def _check(self, token):
        if token not in self.tokens:
            raise ValueError('401 Unauthorized')

    def LogIn(self, username, password, language, useragent):
        token = uuid.uuid4().hex
        self.tokens.add(token)
        return {'token': token, 'status': '200 OK', 'seconds': 0.001}

    def SearchSubtitles(self, token, queries):
        self._check(token)
        found = []
        for q in queries:
            prefix = '%s.%s.' % (q['moviehash'], q.get('sublanguageid', ''))
            for name in sorted(os.listdir(self.folder)):
                if name.startswith(prefix):
                    found.append({'MovieHash': q['moviehash'], 'SubLanguageID': q['sublanguageid'],
                                  'ISO639': self.iso639.get(q['sublanguageid'], q['sublanguageid']),
                                  'SubFormat': name.rsplit('.', 1)[1], 'IDSubtitleFile': name,
                                  'MovieName': q['moviehash']})
        return {'status': '200 OK', 'data': found, 'seconds': 0.001}

    def DownloadSubtitles(self, token, ids):
        self._check(token)
        data = []
        for i in ids:
            path = os.path.join(self.folder, os.path.basename(i))
            with open(path, 'rb') as f:
                data.append({'idsubtitlefile': i, 'data': base64.b64encode(gzip.compress(f.read())).decode()})
        return {'status': '200 OK', 'data': data, 'seconds': 0.001}

    def LogOut(self, token):
        self.tokens.discard(token)
        return {'status': '200 OK', 'seconds': 0.001}


if __name__ == '__main__':
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 18732
    folder = sys.argv[2] if len(sys.argv) > 2 else os.getcwd()
    server = SimpleXMLRPCServer(('127.0.0.1', port), logRequests=False, allow_none=False)
    server.register_instance(SubtitleServer(folder))
    print('subtitle stand-in on 127.0.0.1:%d serving %s' % (port, folder), flush=True)
    server.serve_forever()
