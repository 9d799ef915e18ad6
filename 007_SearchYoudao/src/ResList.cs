using System;
using System.Collections.Generic;
using System.Text;
using DotNet;

namespace Search.Youdao
{
    public class ResList : IResList
    {
        string _s = "";                

        public ResList(string url)
        {
            System.Net.WebClient web = new System.Net.WebClient();
            web.Encoding = System.Text.Encoding.GetEncoding("UTF-8");
            // Carriage returns and line feeds are stripped so that every ".*?" pattern below can
            // span what were separate lines, since "." does not match "\n" by default.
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

            // If the "results" block is absent the match is empty, so the loop below runs zero
            // times and an empty list is returned.
            System.Text.RegularExpressions.Match zz = System.Text.RegularExpressions.Regex.Match(_s, "(?<=id=\"results\").*?(</ul>)");
            System.Text.RegularExpressions.MatchCollection cc = System.Text.RegularExpressions.Regex.Matches(zz.ToString(), "(?<=<li>).*?(?=</li>)");
            string ss = "";
            Result result;

            foreach (System.Text.RegularExpressions.Match c in cc)
            {
                ss = c.ToString();
                result = new Result();
                result.title = System.Text.RegularExpressions.Regex.Match(ss, "(?<=id=\"title[^>]*>).*?(?=</span></a>)").ToString().Replace("<span class=\"hl\">", "<em>").Replace("</span>", "</em>");
                // Items whose title is empty or a single character are skipped.
                if (result.title.Trim().Length > 1)
                {
                    result.url = System.Text.RegularExpressions.Regex.Match(ss, "(?<=href=\").*?(?=\")").ToString();
                    result.description = System.Text.RegularExpressions.Regex.Match(ss, "(?<=<p>).*?(?=</p>)").ToString().Replace("<span class=\"hl\">", "<em>").Replace("</span>", "</em>");
                    result.linkdate = System.Text.RegularExpressions.Regex.Match(ss, "(?<=class=\"l\">).*?(?=</span>)").ToString();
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
            System.Text.RegularExpressions.Match ss = System.Text.RegularExpressions.Regex.Match(_s, "(?<=class=\"fr\">).*?(?=</span>)");
            return ss.ToString();
        }

        /// <summary>
        /// 获取页数
        /// </summary>
        /// <returns>int 页数</returns>
        public int GetPages()
        {
            int k = 0;
            System.Text.RegularExpressions.Match r = System.Text.RegularExpressions.Regex.Match(_s, "(?<=pagination\">).*?</div>");
            // Regex.Match never returns null, so this branch always runs; a missing block yields
            // an empty match and no offsets.
            if (r != null)
            {
                System.Text.RegularExpressions.MatchCollection ms = System.Text.RegularExpressions.Regex.Matches(r.ToString(), @"(?<=start=)\d*");
                if (ms.Count >= 2)
                {
                    // With two or more "start=" offsets the second-to-last is taken. The offset
                    // counts results, ten to a page, so an offset of 40 gives 40 / 10 + 1 = 5
                    // pages.
                    k = DotNet.Lib.GetInt(ms[ms.Count - 2]);
                }
                else if (ms.Count == 1) k = DotNet.Lib.GetInt(ms[0]);
            }
            // With no offsets k stays 0 and one page is reported.
            return k / 10 + 1;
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
                    // Only the link text is kept; the anchor tag is removed.
                    _list.Add(System.Text.RegularExpressions.Regex.Replace(v.ToString(), "<a.*?>(.*?)</a>", "$1"));
                }
            }
            return _list;
        }
    }
}
