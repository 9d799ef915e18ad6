/*
 * Downloads a search results page once in the constructor, decodes it with a detected character
 * set, and keeps it as a single line of HTML in _s. The public methods then pull data out of that
 * same string with regular expressions: result entries, the total-count text, a page count and
 * related keyword links. Every method reads only _s, so a failed download or an undetected charset
 * leaves it empty, and each method then returns an empty list, an empty string or one page.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Net;
using Mozilla.NUniversalCharDet;
using System.Collections.Generic;
using DotNet;


namespace Search.Google
{
    public class ResList : IResList
    {
        /// <summary>
        /// Holds the decoded page text. It stays empty when the request throws, the status is not
        /// OK or no charset is detected.
        /// </summary>
        private string _s = "";
       
        public ResList(string url)
        {
            _s = "";
            HttpWebRequest loHttp = (HttpWebRequest)WebRequest.Create(url);
            HttpWebResponse loWebResponse = null;
            try
            {
                loWebResponse = (HttpWebResponse)loHttp.GetResponse();
                if (loWebResponse.StatusCode == HttpStatusCode.OK)
                {
                    Stream loResStream = loWebResponse.GetResponseStream();
                    // The whole body is buffered first because it is read twice: once for charset
                    // detection and once for decoding.
                    MemoryStream _httpMemoryStream = new MemoryStream();
                    int i = 0;
                    byte[] _httpMemoryBuffer = new byte[512];
                    while ((i = loResStream.Read(_httpMemoryBuffer, 0, _httpMemoryBuffer.Length)) > 0)
                    {
                        _httpMemoryStream.Write(_httpMemoryBuffer, 0, i);
                    }
                    loWebResponse.Close();
                    if (_httpMemoryStream.Length > 0)
                    {
                        _httpMemoryStream.Seek(0, SeekOrigin.Begin);
                        byte[] htmlBytes = new byte[_httpMemoryStream.Length];
                        _httpMemoryStream.Read(htmlBytes, 0, htmlBytes.Length);
                        _httpMemoryStream.Seek(0, SeekOrigin.Begin);
                        byte[] pageBytes = new byte[4096];
                        UniversalDetector det = new UniversalDetector(null);
                        int read;
                        // Feeds the detector 4096-byte chunks and stops early once it reports a
                        // decision. DataEnd then finalizes the guess.
                        while ((read = _httpMemoryStream.Read(pageBytes, 0, pageBytes.Length)) > 0 && !det.IsDone())
                        {
                            det.HandleData(pageBytes, 0, read);
                        }
                        det.DataEnd();
                        // Without a detected charset the bytes are never decoded, and _s stays
                        // empty.
                        if (det.GetDetectedCharset() != null)
                        {
                            _s = Encoding.GetEncoding(det.GetDetectedCharset()).GetString(htmlBytes);
                        }

                    }
                }
            }
            catch { }
            finally
            {
                if (loWebResponse != null) loWebResponse.Close();
            }
            if (_s.Length > 0)
            {
                // Line breaks are removed so that the patterns below, whose '.' does not match a
                // newline, can span markup that was split across lines.
                _s = Regex.Replace(Regex.Replace(_s, "\r", ""), "\n", "");
            }
        }

        #region IResList 成员
        /// <summary>
        /// 列表内容
        /// </summary>
        public List<Result> GetList()
        {
            List<Result> lists = new List<Result>();
            // Each match runs from a class=g> marker to the next </cite>. The lazy quantifier
            // keeps each match to one result block.
            MatchCollection mc = Regex.Matches(_s, "class=g>.*?</cite>");
            string temp = "";
            Result res;
            foreach (Match m in mc)
            {
                 temp = m.ToString();
                 res = new Result();
                 res.title = Regex.Match(temp, "(?<=class=\"r\">).*?(?=</a>)").ToString();
                 // Entries whose title trims to zero or one character are dropped. When the title
                 // pattern finds nothing, the title is empty and the entry is skipped.
                 if (res.title.Trim().Length > 1)
                 {
                     res.url = Regex.Match(temp, "(?<=href=\").*?(?=\")").ToString();
                     res.description = Regex.Match(temp, "(?<=class=\"s\">).*?(?=<br)").ToString();
                     res.linkdate = Regex.Match(temp, "(?<=class=f><cite>).*?(?=</cite>)").ToString();
                     if (res.linkdate.Length > 0)
                     {
                         // Strips any tags inside the cite text so that only the visible text
                         // remains.
                         res.linkdate = Regex.Replace(res.linkdate, "<.*?>", "");
                     }
                     lists.Add(res);
                 }
            }
            return lists;
        }
        /// <summary>
        /// 结果总数
        /// </summary>
        public string  GetResCount()
        {
            Match match = Regex.Match(_s, "(?<=id=resultStats>).*?(?=</div>)");
            // Returns the raw text between the stats marker and </div>, including any inner
            // markup. It is empty when the marker is absent.
            return match.ToString();
        }

        /// <summary>
        /// 总页数
        /// </summary>
        public int GetPages()
        {
            int pages = 0;
            Match match = Regex.Match(_s, "(?<=id=navcnt).*?</div>");
            if (match != null)
            {
                MatchCollection collection = Regex.Matches(match.ToString(), @"(?<=start=)\d*");
                if(collection.Count>=2)
                {
                    // The second-to-last "start=" value is used. With start values 10 through 90
                    // followed by one more, it picks 90, giving 90/10+1 = 10 pages.
                    pages = Lib.GetInt(collection[collection.Count - 2]);
                }
                else if (collection.Count == 1)
                {
                    // A single start value such as start=20 gives 20/10+1 = 3 pages.
                    pages = Lib.GetInt(collection[0]);
                }
            }
            // With no start values, pages stays 0 and the result is 1.
            return pages / 10 + 1;
        }

        /// <summary>
        /// 获取关键词扩展
        /// </summary>
        public List<string> GetKeys()
        {
            List<string> keys = new List<string>();
            Match match = Regex.Match(_s, @"id=brs.*?</div></div>");
            if (match != null)
            {
                MatchCollection collection = Regex.Matches(match.ToString(), @"<a.*?>.*?</a>");
                foreach (Match m in collection)
                {
                    // Keeps only the inner text of each anchor through the $1 group.
                    keys.Add(Regex.Replace(m.ToString(), @"<a.*?>(.*?)</a>", "$1"));
                }
            }
            return keys;
        }

        #endregion
    }
}
