/*
 * Downloads a results page once in the constructor, removes its carriage returns and line feeds,
 * and keeps the text in _s. Every other method runs regular expressions over that shared string
 * and never fetches again. GetList turns result blocks into Result objects, GetResCount builds a
 * summary sentence from HTML comments, GetPages reads paging links and GetKeys collects the texts
 * of suggestion links.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;

namespace Search.Sogou
{
    public class ResList:IResList
    {
        private string _s = "";


        public ResList(string url) {

            WebClient wc = new WebClient();            

            // Removing line breaks lets later patterns without (?s), such as the one in GetKeys,
            // use .*? across what were separate lines.
            _s = Regex.Replace(
                  Regex.Replace(
                      wc.DownloadString(url), "\r", ""), "\n", "");

        }


        /// <summary>
        /// //获取结果集             
        /// </summary>
        public List<Result> GetList() {


            List<Result> _list = new List<Result>();


            // Each match is the text after an element whose class is f, quoted or not, up to the
            // next </td>; (?is) ignores case and lets the dot cross any newline.
            MatchCollection mc = Regex.Matches(_s,
                @"(?is)(?<=class=[""]{0,1}f[""]{0,1}>).*?(?=</td>)");

            string t = "";

            foreach (Match m in mc) {

                t = m.ToString();

                Result res = new Result();

                res.title = Regex.Match(t, "(?<=<a.*?>).*?(?=</a>)").ToString();
                
                // Blocks whose link text trims to zero or one character are skipped, so a block
                // without an anchor adds nothing.
                if (res.title.Trim().Length > 1) {

                    res.url = Regex.Match(t, "(?<=href=\").*?(?=\")").ToString();
                    res.description = Regex.Match(t, "<font size=[\"]{0,1}-1[\"]{0,1}[^>]*>.*?(?=<br)").ToString();
                    res.linkdate = Regex.Match(t, "<font color=\"#008000\"[^>]*>.*?</font>").ToString();

                    _list.Add(res);

                }
            }
           
            return _list;
        }
        /// <summary>
        /// 获取记录数
        /// </summary>
        public string GetResCount() {
            Match count = Regex.Match(_s, "(?<=<!--resultbarnum:).*?(?=-->)");
            Match time = Regex.Match(_s, "(?<=<!--resultbartime:).*?(?=-->)");

            // A missing count or time comment gives an empty string, so the sentence is still
            // built with a blank in that place.
            return "找到 " + count.ToString() + " 个网页，用时 " + time.ToString() + " 秒";
        }


        public int GetPages(){
            int pages = 0;
            Match _match = Regex.Match(_s, "(?<=class=\"p\").*?</div>");
            if (_match != null) {
                MatchCollection _pageList = Regex.Matches(_match.ToString(), @"(?<=page=)\d*");
                
                // The second-to-last page number is taken when two or more are found. For
                // example, with values 1,2,3,4,2 the result is 4. No matches leave pages at 0.
                if (_pageList.Count >= 2)
                    pages = DotNet.Lib.GetInt(_pageList[_pageList.Count - 2]);
                else if (_pageList.Count == 1)
                    pages = DotNet.Lib.GetInt(_pageList[0]);
            

            }
            return pages;
        }

        /// <summary>
        /// 获取关健字推荐
        /// </summary>
        public List<string> GetKeys() {

            List<string> _keys = new List<string>();

            Match mcl = Regex.Match(_s, @"hint_container"">.*?</table>");
            if (mcl != null) {

                MatchCollection mc = Regex.Matches(mcl.ToString(), @"<a.*?>.*?</a>");

                foreach (Match m in mc) {

                    // Replacing with $1 keeps only the anchor's inner text, so <a href="x">abc</a>
                    // becomes abc.
                    _keys.Add(
                        Regex.Replace(m.ToString(), "<a.*?>(.*?)</a>", "$1"));
                }
            }

            return _keys;
        }
    }
}
