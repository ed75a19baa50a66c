#!/usr/bin/env python3
"""Stand-in for the translator services (not the real service): the token endpoint, the SOAP
LanguageService (Translate, TranslateArray, GetLanguagesForTranslate, GetLanguageNames) and the
Detect call, on 127.0.0.1. Its "translation" is a word lookup in a glossary file; unknown words
pass through. Tokens it did not issue get a sender fault, a language it does not know a server fault.

Usage: python3 translator_standin.py [port] [glossary]   (defaults: 18731, glossary.txt beside it)
Paths: POST /token, POST /soap, GET /Detect?text=...
"""
import base64
import os
import re
import sys
import time
import urllib.parse
import xml.etree.ElementTree as ET
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from xml.sax.saxutils import escape

SOAP = 'http://schemas.xmlsoap.org/soap/envelope/'
SVC = 'http://api.microsofttranslator.com/V2'
DATA = 'http://schemas.datacontract.org/2004/07/Microsoft.MT.Web.Service.V2'
ARRAYS = 'http://schemas.microsoft.com/2003/10/Serialization/Arrays'
NAMES = {'en': 'English', 'es': 'Spanish', 'fr': 'French', 'de': 'German', 'it': 'Italian'}

glossary = {}   # (from, to) -> {word: translation}
tokens = set()


def load_glossary(path):
    """Lines: 'from to word translation'; '#' starts a comment."""
    with open(path, encoding='utf-8') as f:
        for line in f:
            parts = line.split('#', 1)[0].split(None, 3)
            if len(parts) == 4:
                glossary.setdefault((parts[0], parts[1]), {})[parts[2].lower()] = parts[3].strip()


def translate(text, src, dst):
    words = glossary.get((src, dst), {})

    def word(m):
        w = m.group(0)
        t = words.get(w.lower())
        if t is None:
            return w
        return t[:1].upper() + t[1:] if w[:1].isupper() else t
    return re.sub(r'\w+', word, text or '')


def detect(text):
    found = re.findall(r'\w+', text.lower())
    best, score = 'en', 0
    for (src, _), words in glossary.items():
        n = sum(1 for w in found if w in words)
        if n > score:
            best, score = src, n
    return best


def local(tag):
    return tag.rsplit('}', 1)[-1]


class Handler(BaseHTTPRequestHandler):
    # HTTP/1.1 with kept-alive connections, as the service answers
    protocol_version = 'HTTP/1.1'

    def log_message(self, *args):
        pass

    def reply(self, status, body, ctype):
        data = body.encode('utf-8')
        self.send_response(status)
        self.send_header('Content-Type', ctype)
        self.send_header('Content-Length', str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def authorized(self):
        auth = self.headers.get('Authorization', '')
        return auth.startswith('Bearer ') and auth[7:] in tokens

    def do_GET(self):
        url = urllib.parse.urlparse(self.path)
        if url.path.endswith('/Detect'):
            if not self.authorized():
                return self.reply(401, 'no valid token', 'text/plain')
            text = urllib.parse.parse_qs(url.query).get('text', [''])[0]
            body = '<string xmlns="http://schemas.microsoft.com/2003/10/Serialization/">%s</string>' % detect(text)
            return self.reply(200, body, 'application/xml')
        self.reply(404, 'not found', 'text/plain')

    def do_POST(self):
        body = self.rfile.read(int(self.headers.get('Content-Length', 0))).decode('utf-8')
        if self.path.endswith('/token'):
            form = urllib.parse.parse_qs(body)
            if not form.get('client_id') or not form.get('client_secret'):
                return self.reply(400, '{"error":"invalid_client"}', 'application/json')
            token = base64.b64encode(('%s:%f' % (form['client_id'][0], time.time())).encode()).decode()
            tokens.add(token)
            return self.reply(200, '{"access_token":"%s","token_type":"bearer","expires_in":"600","scope":"%s"}'
                              % (token, form.get('scope', [''])[0]), 'application/json')
        if self.path.endswith('/soap'):
            return self.soap(body)
        self.reply(404, 'not found', 'text/plain')

    def soap(self, body):
        if not self.authorized():
            return self.fault('s:Client', 'The token is not valid.')
        op = ET.fromstring(body).find('{%s}Body' % SOAP)[0]
        name = local(op.tag)
        args = {local(e.tag): e for e in op}

        def text(n):
            e = args.get(n)
            return e.text if e is not None and e.text is not None else ''
        if name in ('Translate', 'TranslateArray'):
            for code in (text('from'), text('to')):
                if code and code not in NAMES and not any(code in pair for pair in glossary):
                    return self.fault('s:Server', "'%s' is not a supported language" % code)
        if name == 'Translate':
            result = '<TranslateResult>%s</TranslateResult>' % escape(translate(text('text'), text('from'), text('to')))
        elif name == 'TranslateArray':
            items = ''.join('<a:TranslateArrayResponse><a:TranslatedText>%s</a:TranslatedText></a:TranslateArrayResponse>'
                            % escape(translate(e.text, text('from'), text('to'))) for e in args['texts'])
            result = '<TranslateArrayResult xmlns:a="%s">%s</TranslateArrayResult>' % (DATA, items)
        elif name == 'GetLanguagesForTranslate':
            codes = sorted({c for pair in glossary for c in pair})
            result = self.strings('GetLanguagesForTranslateResult', codes)
        elif name == 'GetLanguageNames':
            result = self.strings('GetLanguageNamesResult', [NAMES.get(e.text, e.text) for e in args['languageCodes']])
        else:
            return self.fault('s:Client', 'Unknown operation ' + name)
        envelope = ('<s:Envelope xmlns:s="%s"><s:Body><%sResponse xmlns="%s">%s</%sResponse></s:Body></s:Envelope>'
                    % (SOAP, name, SVC, result, name))
        self.reply(200, envelope, 'text/xml; charset=utf-8')

    @staticmethod
    def strings(element, values):
        return '<%s xmlns:a="%s">%s</%s>' % (element, ARRAYS, ''.join('<a:string>%s</a:string>' % escape(v) for v in values), element)

    def fault(self, code, message):
        envelope = ('<s:Envelope xmlns:s="%s"><s:Body><s:Fault><faultcode>%s</faultcode><faultstring>%s</faultstring>'
                    '</s:Fault></s:Body></s:Envelope>' % (SOAP, code, escape(message)))
        self.reply(500, envelope, 'text/xml; charset=utf-8')


if __name__ == '__main__':
    port = int(sys.argv[1]) if len(sys.argv) > 1 else 18731
    load_glossary(sys.argv[2] if len(sys.argv) > 2 else os.path.join(os.path.dirname(os.path.abspath(__file__)), 'glossary.txt'))
    server = ThreadingHTTPServer(('127.0.0.1', port), Handler)
    print('translator stand-in on 127.0.0.1:%d' % port, flush=True)
    server.serve_forever()
