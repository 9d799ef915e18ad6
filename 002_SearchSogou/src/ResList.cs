/*
 * Downloads one search results page once, in the constructor, and keeps its markup in a single
 * string that every other method reads. GetList, GetResCount, GetPages and GetKeys each scan that
 * string on their own with regex lookarounds and change nothing. They can therefore be called in
 * any order and more than once.
 */
namespace Search.Sogou
{
    using System.Collections.Generic;
    using System.Net;
    using System.Text.RegularExpressions;
    using DotNet;

    public class ResList : IResList
    {
        private string _s = "";

        public ResList(string url)
        {
            WebClient client = new WebClient();
            // Carriage returns and newlines are removed because "." in the later patterns does not
            // match "\n". A block spread over several lines would otherwise never match.
            _s = Regex.Replace(Regex.Replace(client.DownloadString(url), "\r", ""), "\n", "");
        }

        public List<Result> GetList()
        {
            List<Result> list = new List<Result>();
            // Each non-greedy match runs from just after the rb div's opening tag to the first
            // double closing div, which gives one result block.
            MatchCollection matchs = Regex.Matches(_s, "(?<=<div class=\"rb\">).*?</div></div>");
            string str = "";
            foreach (Match match in matchs)
            {
                str = match.ToString();
                Result item = new Result();
                item.url = Regex.Match(str, "(?<=href=\").*?(?=\")").ToString();
                if (!Func.is_filter_url(item.url))
                {
                    item.title = Regex.Match(str, "(?<=<a.*?>).*?(?=</a>)").ToString();
                    // An item whose trimmed title has zero or one character is dropped completely.
                    if (item.title.Trim().Length > 1)
                    {
                        item.description = Regex.Match(str, "(?<=cacheresult_summary_\\d+\">).*?(?=</div>)").ToString();
                        item.linkdate = Regex.Match(str, "(?<=cacheresult_info_\\d+\">).*?(?=</cite>)").ToString();
                        list.Add(item);
                    }
                }
            }
            return list;
        }

        public string GetResCount()
        {
            Match match = Regex.Match(_s, "(?<=<!--resultbarnum:).*?(?=-->)");
            Match match2 = Regex.Match(_s, "(?<=<!--resultbartime:).*?(?=-->)");
            // If either marker comment is absent, its number is an empty string in the message.
            return ("找到 " + match.ToString() + " 个网页，用时 " + match2.ToString() + " 秒");
        }

        public int GetPages()
        {
            int num = 0;
            Match match = Regex.Match(_s, "(?<=class=\"p\").*?</div>");
            // A failed Regex.Match still returns a Match object, and its ToString gives "". The
            // inner scan then finds nothing and 0 is returned.
            if (match != null)
            {
                MatchCollection matchs = Regex.Matches(match.ToString(), "(?<=page=)\\d*");
                // With page= values 2,3,4,10,2, the count is 5, so the second-to-last value, 10,
                // is taken.
                if (matchs.Count >= 2)
                {
                    num = Lib.GetInt(matchs[matchs.Count - 2]);
                }
                else if (matchs.Count == 1)
                {
                    num = Lib.GetInt(matchs[0]);
                }
            }
            return num;
        }

        public List<string> GetKeys()
        {
            List<string> list = new List<string>();
            Match match = Regex.Match(_s, "hint_container.*?</table>");
            if (match != null)
            {
                MatchCollection matchs = Regex.Matches(match.ToString(), "<a.*?>.*?</a>");
                foreach (Match match2 in matchs)
                {
                    // Only the text between the anchor tags is kept.
                    list.Add(Regex.Replace(match2.ToString(), "<a.*?>(.*?)</a>", "$1"));
                }
            }
            return list;
        }
    }
}
