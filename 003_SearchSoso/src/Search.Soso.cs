/*
 * Downloads one search results page and flattens it to a single line. Regular expressions then
 * pull out the hits, the result count text, the page total and the related keywords. The
 * constructor fills _s once, and every getter reads only that string, so the getters can be called
 * in any order.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Net;
using System.Xml.XPath;
using DotNet;
namespace Search.Soso
{
    public class ResList : IResList
    {
        private string _s = "";
        public ResList(string url)
        {
            using (WebClient mywebclient = new WebClient())
            {
               string str=mywebclient.DownloadString(url);
               // Removing CR and LF matters because `.*?` does not cross newlines without
               // Singleline mode, so tags split over lines would not match.
               str = Regex.Replace(str, "\r", "");
               _s = Regex.Replace(str, "\n", "");
            }
        }
        #region IResList 成员

        public List<Result> GetList()
        {
            List<Result> list = new List<Result>();
            // Only the first `<ol  >` list counts, and its tag must have exactly two spaces; if
            // there is none, the match is empty and the method returns an empty list.
            Match mch = Regex.Match(_s, @"(?<=<ol  >).*?(?=</ol>)");
            MatchCollection result = Regex.Matches(mch.ToString(), "(?<=<li).*?(?=</li>)");

            string block;
           
            foreach (Match v in result)
            {
                block = v.ToString();
                Result res = new Result();
                res.title = Regex.Match(block, "(?<=<h3><a.*?>).*?(?=</a></h3>)").ToString();
                // Hits whose trimmed title is one character or shorter are dropped.
                if (res.title.Trim().Length > 1)
                {
                    // Takes the first href in the item, which need not be the title link.
                    res.url = Regex.Match(block, "(?<=href=\").*?(?=\")").ToString();
                    res.description = Regex.Match(block, "(?<=<p>).*?(?=</p>)").ToString();
                    res.linkdate = Regex.Match(block, "(?<=<cite>).*?(?=</cite>)").ToString().Replace("/", "");
                    list.Add(res);
                    
                }
            }
            return list;
        }

        public string GetResCount()
        {
            Match mch = Regex.Match(_s, "(?<=id=\"sInfo\">).*?(?=</div>)");
            return mch.ToString();
        }

        public int GetPages()
        {
            int total = 0;
            Match mch = Regex.Match(_s, "(?<=class=\"pg\">).*?</div>");
            if (mch != null)
            {
                // Collects the numbers after each pg= in the pager. For example, 2,3,4,5,2 gives
                // five matches, so the second-to-last value, 5, is used; 2,2 gives 2. No matches
                // leave the total at 0.
                MatchCollection result = Regex.Matches(mch.ToString(), "(?<=pg=)\\d*");
                if (result.Count >= 2)
                { total = Lib.GetInt(result[result.Count - 2]); }
                else if (result.Count == 1) { total = Lib.GetInt(result[0]); }
            }
            return total;

        }

        public List<string> GetKeys()
        {
            List<string> list = new List<string>();
            Match mch = Regex.Match(_s, "id=\"rel\">.*?</div>");
            if (mch != null)
            {
                MatchCollection result = Regex.Matches(mch.ToString(), "<a.*?>.*?</a>");
                foreach (Match v in result)
                {
                    // Keeps only the anchor's inner text; any tags nested inside it stay in place.
                    list.Add(Regex.Replace(v.ToString(),"<a.*?>(.*?)</a>","$1"));
                }
            }
            return list;
        }

        #endregion
    }
}
