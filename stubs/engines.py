#!/usr/bin/env python3
"""Stand-in for the six web search engines (Baidu, Google, Bing, Sogou, Soso, Youdao) and Baidu's
hot-keyword pages, which no machine here reaches. It answers as an HTTP proxy on 127.0.0.1, port
8099 or the one given: run the site with http_proxy=http://127.0.0.1:8099. Each answer is built
from docs.txt and hot.txt beside this file, in the markup that the engine's ResList reads.
Usage: python3 stubs/engines.py [PORT]"""
import html, os, re, sys, time
from http.server import BaseHTTPRequestHandler, ThreadingHTTPServer
from urllib.parse import parse_qs, quote, urlsplit

HERE = os.path.dirname(os.path.abspath(__file__))
DOCS = [l.rstrip("\n").split("\t") for l in open(os.path.join(HERE, "docs.txt"), encoding="utf-8") if l.strip()]
HOT = [l.strip().split(",") for l in open(os.path.join(HERE, "hot.txt"), encoding="utf-8") if l.strip()]
HOT_PAGES = {"/buzz/top10.html": 0, "/buzz/weekhotspot.html": 1, "/buzz/top_keyword.html": 2}

# Each engine: keyword parameter, page parameter, that parameter's value for page i, and the
# page around {count} {hits} {pager} {keys}, one hit, one pager link and one related keyword.
ENGINES = {
    ("www.baidu.com", "/s"): ("wd", "pn", lambda i: (i - 1) * 10,
        '<span class="nums" style="margin-left:120px">百度为您找到相关结果约{count}个</span>{hits}'
        '<p id="page">{pager}</p><div id="rs"><table><tr><th>相关搜索</th>{keys}</tr></table></div>',
        '<table><tr><td class=f><h3><a href="{url}" target="_blank">{title}</a></h3>'
        '<font size=-1>{description}<br><span class="g">{date}</span></font></td></tr></table>',
        '<a href="{href}">{text}</a> ', '<td><a href="{href}">{key}</a></td>'),
    ("www.google.com", "/search"): ("q", "start", lambda i: (i - 1) * 10,
        '<div id=resultStats>找到约 {count} 条结果</div><ol>{hits}</ol>'
        '<div id=navcnt><table><tr>{pager}</tr></table></div><div id=brs><h3>相关搜索</h3><div>{keys}</div></div>',
        '<li class=g><h3><a href="{url}" class="r">{title}</a></h3>'
        '<div class="s">{description}<br><span class=f><cite>{date}</cite></span></div></li>',
        '<td><a href="{href}">{text}</a></td>', '<p><a href="{href}">{key}</a></p>'),
    ("cn.bing.com", "/search"): ("q", "first", lambda i: (i - 1) * 10 + 1,
        '<span id="count">共 {count} 条结果</span><ul>{hits}</ul>'
        '<div class="sb_pag"><ul>{pager}</ul></div><div id="sw_rel"><h2>相关搜索</h2><ul>{keys}</ul></div>',
        '<li><div class="sa_cc"><h3><a href="{url}">{title}</a></h3><p>{description}</p><cite>{date}</cite></div></li>',
        '<li><a href="{href}">{text}</a></li>', '<li><a href="{href}">{key}</a></li>'),
    ("www.sogou.com", "/web"): ("query", "page", lambda i: i,
        '<!--resultbarnum:{count}--><!--resultbartime:{time}-->{hits}'
        '<div class="p" id="pagebar_container">{pager}</div>'
        '<div id="hint_container"><table><tr><th>相关搜索</th>{keys}</tr></table></div>',
        '<div class="vrwrap"><div class="rb"><h3><a href="{url}">{title}</a></h3>'
        '<div id="cacheresult_summary_{n}">{description}</div><cite id="cacheresult_info_{n}">{date}</cite></div></div>',
        '<a href="{href}">{text}</a> ', '<td><a href="{href}">{key}</a></td>'),
    ("www.soso.com", "/q"): ("w", "pg", lambda i: i,
        '<div id="sInfo">搜索到约{count}项结果</div><ol  >{hits}</ol>'
        '<div class="pg">{pager}</div><div id="rel">相关搜索 {keys}</div>',
        '<li><h3><a href="{url}">{title}</a></h3><p>{description}</p><cite>{date}</cite></li>',
        '<a href="{href}">{text}</a> ', '<a href="{href}">{key}</a> '),
    ("www.youdao.com", "/search"): ("q", "start", lambda i: (i - 1) * 10,
        '<span class="fr">共约{count}条结果</span><ul id="results">{hits}</ul>'
        '<div class="pagination">{pager}</div><table id="relatedKeys"><tr><th>相关搜索</th>{keys}</tr></table>',
        '<li><h3><a href="{url}"><span id="title{n}">{title}</span></a></h3><p>{description}</p>'
        '<span class="l">{date}</span></li>',
        '<a href="{href}">{text}</a> ', '<td><a href="{href}">{key}</a></td>'),
}


def search(host, path, query):
    keyword_name, page_name, page_value, page, hit, link, key = ENGINES[(host, path)]
    keyword = query.get(keyword_name, [""])[0]
    started = time.time()
    docs = [d for d in DOCS if keyword.lower() in (d[1] + " " + d[2]).lower()]
    pages = (len(docs) + 9) // 10
    # The requested page, from the engine's page parameter.
    p = next((i for i in range(1, pages + 1) if str(page_value(i)) == query.get(page_name, [""])[0]), 1)
    hits = "".join(hit.format(n=n, url=html.escape(d[0]), title=html.escape(d[1]), description=html.escape(d[2]),
                              date=html.escape(d[3])) for n, d in enumerate(docs[(p - 1) * 10:p * 10]))

    def href(k, i=1):
        return html.escape("http://%s%s?%s=%s&%s=%s" % (host, path, keyword_name, quote(k), page_name, page_value(i)))
    # A link for each other page, and "next" while there is a next page.
    pager = "".join(link.format(href=href(keyword, i), text=i) for i in range(1, pages + 1) if i != p)
    if p < pages:
        pager += link.format(href=href(keyword, p + 1), text="下一页")
    # Related keywords: up to five words of the matching titles other than the keyword.
    words = []
    for w in re.findall(r"\w+", " ".join(d[1] for d in docs)):
        if w.lower() != keyword.lower() and w not in words:
            words.append(w)
    keys = "".join(key.format(href=href(w), key=html.escape(w)) for w in words[:5])
    body = page.format(count=len(docs), time="%.3f" % (time.time() - started), hits=hits, pager=pager, keys=keys)
    return "<html><head><meta charset=\"utf-8\"><title>%s</title></head><body>%s</body></html>" % (
        html.escape(keyword), body)


def hot(path):
    links = "".join('<tr><td><a href="http://www.baidu.com/s?wd=%s">%s</a></td></tr>' % (quote(k), html.escape(k))
                    for k in HOT[HOT_PAGES[path]])
    return "<html><head><meta charset=\"utf-8\"></head><body><table>%s</table></body></html>" % links


class Handler(BaseHTTPRequestHandler):
    def do_GET(self):
        # A proxy request names the whole address: GET http://host/path?query
        url = urlsplit(self.path)
        host = url.hostname or self.headers.get("Host", "").split(":")[0]
        if (host, url.path) in ENGINES:
            page = search(host, url.path, parse_qs(url.query))
        elif host == "top.baidu.com" and url.path in HOT_PAGES:
            page = hot(url.path)
        else:
            self.send_error(404)
            return
        data = page.encode("utf-8")
        self.send_response(200)
        self.send_header("Content-Type", "text/html; charset=utf-8")
        self.send_header("Content-Length", str(len(data)))
        self.end_headers()
        self.wfile.write(data)

    def log_message(self, format, *args):
        pass


if __name__ == "__main__":
    ThreadingHTTPServer(("127.0.0.1", int(sys.argv[1]) if len(sys.argv) > 1 else 8099), Handler).serve_forever()
