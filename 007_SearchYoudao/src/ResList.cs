/*
 * Downloads a search results page once in the constructor and keeps it as a single line of text,
 * from which each public method extracts a different piece with regular expressions. GetList pulls
 * the title, link, summary and date of each result; GetResCount returns the result count text;
 * GetPages derives a page count from pager offsets; GetKeys collects related keyword links. The
 * methods only read the stored text, so they can be called in any order and repeatedly without
 * another download.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DotNet;

namespace Search.Youdao
{
    public class ResList : IResList
    {
        /// <summary>
        /// Whole downloaded page with CR and LF removed; set only by the constructor and read by
        /// every other method.
        /// </summary>
        string _s = "";                

        public ResList(string url)
        {
            System.Net.WebClient web = new System.Net.WebClient();
            web.Encoding = System.Text.Encoding.GetEncoding("UTF-8");
            // Line breaks are stripped because `.` in these patterns does not match a newline, so
            // a lazy `.*?` could not otherwise span from an opening marker to its closing tag
            // across lines.
            _s = System.Text.RegularExpressions.Regex.Replace(web.DownloadString(url), "\r", "");
            _s = System.Text.RegularExpressions.Regex.Replace(_s, "\n", "");
        }

        /// <summary>
        /// 获取搜索结果集
        /// </summary>
        /// <returns>List<Result>结果集</returns>
        public List<Result> GetList()
        {
            List<Result> list = new List<Result>();

            // If the results block is absent, block.ToString() is empty, no items match and an
            // empty list is returned.
            System.Text.RegularExpressions.Match block = System.Text.RegularExpressions.Regex.Match(_s, "(?<=id=\"results\").*?(</ul>)");
            System.Text.RegularExpressions.MatchCollection items = System.Text.RegularExpressions.Regex.Matches(block.ToString(), "(?<=<li>).*?(?=</li>)");
            string item = "";
            Result result;

            foreach (System.Text.RegularExpressions.Match c in items)
            {
                item = c.ToString();
                result = new Result();
                // Highlight spans become em tags, and every closing span left in the title is also
                // turned into a closing em.
                result.title = System.Text.RegularExpressions.Regex.Match(item, "(?<=id=\"title[^>]*>).*?(?=</span></a>)").ToString().Replace("<span class=\"hl\">", "<em>").Replace("</span>", "</em>");
                // Items whose title trims to one character or less, including those where the
                // title pattern found nothing, are skipped entirely.
                if (result.title.Trim().Length > 1)
                {
                    result.url = System.Text.RegularExpressions.Regex.Match(item, "(?<=href=\").*?(?=\")").ToString();
                    result.description = System.Text.RegularExpressions.Regex.Match(item, "(?<=<p>).*?(?=</p>)").ToString().Replace("<span class=\"hl\">", "<em>").Replace("</span>", "</em>");
                    result.linkdate = System.Text.RegularExpressions.Regex.Match(item, "(?<=class=\"l\">).*?(?=</span>)").ToString();
                    list.Add(result);
                }
            }

            return list;
        }

        /// <summary>
        /// 获取结果数量
        /// </summary>
        /// <returns>结果数量</returns>
        public string GetResCount()
        {
            System.Text.RegularExpressions.Match count = System.Text.RegularExpressions.Regex.Match(_s, "(?<=class=\"fr\">).*?(?=</span>)");
            // Returns the raw text between the tags, or an empty string if the marker is absent.
            return count.ToString();
        }

        /// <summary>
        /// 获取页数
        /// </summary>
        /// <returns>int 页数</returns>
        public int GetPages()
        {
            int start = 0;
            System.Text.RegularExpressions.Match pager = System.Text.RegularExpressions.Regex.Match(_s, "(?<=pagination\">).*?</div>");
            if (pager != null)
            {
                System.Text.RegularExpressions.MatchCollection ms = System.Text.RegularExpressions.Regex.Matches(pager.ToString(), @"(?<=start=)\d*");
                if (ms.Count >= 2)
                {
                    // With two or more "start=" offsets the second-to-last is taken. The offset
                    // counts results, ten to a page, so an offset of 40 gives 40 / 10 + 1 = 5
                    // pages.
                    start = DotNet.Lib.GetInt(ms[ms.Count - 2]);
                }
                else if (ms.Count == 1) start = DotNet.Lib.GetInt(ms[0]);
            }
            // With no offsets start stays 0 and one page is reported.
            return start / 10 + 1;
        }

        /// <summary>
        /// 获取关键字集
        /// </summary>
        /// <returns>List<string>关键字数组</returns>
        public List<string> GetKeys()
        {
            List<string> _list = new List<string>();
            System.Text.RegularExpressions.Match m = System.Text.RegularExpressions.Regex.Match(_s, "relatedKeys\">.*?</table>");
            if (m != null)
            {
                System.Text.RegularExpressions.MatchCollection mc = System.Text.RegularExpressions.Regex.Matches(m.ToString(), @"<a.*?>.*?</a>");
                foreach (System.Text.RegularExpressions.Match v in mc)
                {
                    // Keeps only the text inside each anchor, so "<a href=x>foo</a>" yields "foo";
                    // any markup nested inside the anchor stays.
                    _list.Add(System.Text.RegularExpressions.Regex.Replace(v.ToString(), "<a.*?>(.*?)</a>", "$1"));
                }
            }
            return _list;
        }
    }
}
