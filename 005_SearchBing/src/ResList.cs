/*
 * Downloads one page of search-result HTML when constructed and keeps it as a single string with
 * carriage returns and line feeds removed. Each public method then scans that same string with
 * regular expressions: result entries, the result-count text, a page count from the pager offsets,
 * and related-search link texts.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Text;
using DotNet;

namespace Search.Bing
{
    public class ResList : IResList
    {
        private string _s = "";
        public ResList(string url)
        {
            var source = new WebClient();
            source.Encoding = Encoding.UTF8;
            // Removing line breaks lets the lazy .*? patterns below match markup that spanned
            // several lines, since . does not match a newline by default.
            _s = Regex.Replace(Regex.Replace(source.DownloadString(url), "\r", ""), "\n", "");
        }
        public List<Result> GetList()
        {
            var list = new List<Result>();
            // The lookbehind leaves out the marker itself, and each match runs lazily up to and
            // including the first following </cite>.
            var AllLi = Regex.Matches(_s, "(?<=class=\"sa_cc\">).*?</cite>");
            string item;
            Result r;
            foreach (Match match in AllLi)
            {
                item = match.ToString();
                r = new Result();
                // The title is the inner HTML of the first anchor, with <strong> highlighting
                // rewritten as <em>.
                r.title = Regex.Match(item, "(?<=<a.*?>).*?(?=</a>)").ToString().Replace("<strong>", "<em>").Replace("</strong>", "</em>");
                // A missing anchor gives an empty title, so that entry is skipped.
                if (r.title.Trim().Length > 1)
                {
                    r.url = Regex.Match(item, "(?<=href=\").*?(?=\")").ToString();
                    r.description = Regex.Match(item, "(?<=<p>).*?(?=</p>)").ToString().Replace("<strong>", "<em>").Replace("</strong>", "</em>");
                    r.linkdate = Regex.Match(item, "(?<=<cite>).*?(?=</cite>)").ToString();
                    list.Add(r);
                }
            }
            return list;
        }
        public string GetResCount()
        {
            // Returns an empty string when no count element is present.
            var resCount = Regex.Match(_s, "(?<=id=\"count\">).*?(?=</span>)");
            return resCount.ToString();
        }
        public int GetPages()
        {
            int first = 0;
            Match match = Regex.Match(_s, "(?<= class=\"sb_pag\">).*?</div>");
            // If no pager block matches, the text is empty, no offsets are found and first stays
            // 0.
            if (match != null)
            {
                var mFirsts = Regex.Matches(match.ToString(), @"(?<=first=)\d*");
                // With two or more offsets the second-to-last is used.
                if (mFirsts.Count >= 2)
                {
                    first = Lib.GetInt(mFirsts[mFirsts.Count - 2]);
                }
                else if (mFirsts.Count == 1)
                {
                    first = Lib.GetInt(mFirsts[0]);
                }
            }
            // Page count from the first-result offset, ten results per page: first=31 gives 30 /
            // 10 + 1 = 4. With first 0, integer division truncates -1 / 10 to 0, giving 1.
            return (first - 1) / 10 + 1;
        }
        public List<string> GetKeys()
        {
            List<string> li = new List<string>();
            Match match = Regex.Match(_s, "id=\"sw_rel\">.*?</ul>");
            if (match != null)
            {
                var items = Regex.Matches(match.ToString(), @"<a.*?>.*?</a>");
                foreach (Match m in items)
                {
                    // The inner replace keeps the anchor's content and the outer one strips any
                    // remaining tags, so <a href=x><b>foo</b> bar</a> becomes foo bar.
                    li.Add(Regex.Replace(Regex.Replace(m.ToString(), @"<a.*?>(.*?)</a>", "$1"), "<.*?>", ""));
                }
            }
            return li;
        }
    }
}
