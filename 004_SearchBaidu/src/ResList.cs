/*
 * Downloads a search results page once in the constructor and keeps it as one string with line
 * breaks removed, which every getter then scans with regular expressions. GetList cuts the page
 * into result blocks and pulls a title, link, description and date from each, dropping blocks
 * rejected by Func.is_filter_key. The other getters read the hit count text, derive a page count,
 * and collect related search terms.
 */
using System;
using System.Net;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Web;

using Search;
using DotNet;

namespace Search.Baidu
{
    /// <summary>
    /// 百度搜索结果集
    /// </summary>
    public class ResList:Search.IResList
    {
        private string _s = "";

        public ResList(string url)
        {
            WebClient http = new WebClient();
            // Removing CR and LF lets the later patterns, whose dot does not match newlines, span
            // markup that was split across lines.
            _s = Regex.Replace(Regex.Replace(http.DownloadString(url), "\r", ""), "\n", "");
        }

        /// <summary>
        /// 获取搜索结果
        /// </summary>
        /// <returns></returns>
        public List<Result> GetList()
        {
            List<Result> list = new List<Result>();

            // Each match is the lazy text after a class=f opening tag up to the nearest closing
            // td, taken as one result block.
            MatchCollection mtc = Regex.Matches(_s, "(?<=class=[\"]{0,1}f[\"]{0,1}>).*?(?=</td>)");
            string s = "";
            Result result;
            
            foreach (Match m in mtc)
            {
                s = m.ToString();
                result = new Result();
                result.title = Regex.Match(s, "(?<=target=\"_blank\">).*?(?=</a>)").ToString();
                // Blocks whose trimmed title has one character or fewer are skipped.
                if (result.title.Trim().Length > 1)
                {
                    result.url = Regex.Match(s, "(?<=href=\").*?(?=\")").ToString();
                    // The opening font tag is part of the match rather than a lookbehind, so it
                    // stays in the description.
                    result.description = Regex.Match(s, "<font size=[\"]{0,1}-1[\"]{0,1}>.*?(?=<br)").ToString();
                    result.linkdate = Regex.Match(s, "(?<=class=\"g\">).*?(?=</span)").ToString();
                    if (!Func.is_filter_key(result.title) && !Func.is_filter_key(result.description))
                    {
                        list.Add(result);
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// 取得结果数
        /// </summary>
        /// <returns></returns>
        public string GetResCount()
        {
            Match m = Regex.Match(_s, "(?<=<span class=\"nums\" style=\"margin-left:120px\">).*?(?=</span>)");
            
            return m.ToString();
        }

        /// <summary>
        /// 取得页码
        /// </summary>
        /// <returns></returns>
        public int GetPages()
        {
            int p = 0;
            Match m = Regex.Match(_s, "(?=<p id=\"page\").*?</p>");
            if (m != null)
            {
                MatchCollection ms = Regex.Matches(m.ToString(), "(?<=pn=)\\d*");
                if (ms.Count >= 2)
                {
                    p = Lib.GetInt(ms[ms.Count - 2]);//最后一个是【下一页】的click数值
                }
                else if (ms.Count == 1)
                {
                    p = Lib.GetInt(ms[0]);//只有一页的情况
                }
            }

            // For example, a second-to-last pn value of 90 gives 90/10+1 = 10 pages, and no pn
            // values gives 1.
            return (p/10)+1;
        }

        public List<string> GetKeys()
        {
            List<string> keys = new List<string>();
            Match m = Regex.Match(_s, "id=\"rs\">.*?</div>");
            if (m != null)
            {
                MatchCollection ms = Regex.Matches(m.ToString(), "<a.*?>.*?</a>");
                foreach (Match match in ms)
                {
                    // Only the anchor's inner text is kept as the term.
                    keys.Add(Regex.Replace(match.ToString(), "<a.*?>(.*?)</a>","$1"));
                }
            }
            return keys;
        }
    }
}
