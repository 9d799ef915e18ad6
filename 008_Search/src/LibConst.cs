/*
 * Reads app settings through the ASP.NET cache, loads HTML templates from disk, and scrapes a list
 * of hot keywords from a web page. The cached entries expire after the number of hours in the
 * "cachetime" setting. get and get_templete need HttpContext.Current to be set.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using System.Configuration;
using DotNet;

namespace Search
{
    public class LibConst
    {
        #region 读取配置文件内容
        public static string get(string key)
        {
            string rows = "";
            // On a miss, the setting is read and cached. On a hit, the cached value is returned.
            if (HttpContext.Current.Cache[key] == null)
            {
                rows = Lib.GetString(ConfigurationManager.AppSettings[key]);
                // Uses absolute expiry with no sliding expiration. For example, cachetime 2 drops
                // the entry two hours after insert.
                HttpContext.Current.Cache.Insert(key, rows, null, DateTime.Now.AddHours(Lib.GetInt(ConfigurationManager.AppSettings["cachetime"])), TimeSpan.Zero);
            }
            else
            {
                rows = Lib.GetString(HttpContext.Current.Cache[key]);
            }
            return rows;
        }
        #endregion

        #region 获取模板内容
        /**
         * 获取模板内容
         */        
        public static string get_templete(string key)
        {
            string result = "";
            string cachekey = "templete_" + key;
            System.Text.UTF8Encoding utf8 = new System.Text.UTF8Encoding(false);
            // The template path is the key plus ".html", mapped to a server path. The file is read
            // on every call.
            System.IO.StreamReader sr = new System.IO.StreamReader(HttpContext.Current.Server.MapPath(key + ".html"), utf8);
            result = sr.ReadToEnd();
            sr.Close();

            // The text is also cached under "templete_" plus the key.
            HttpContext.Current.Cache.Insert(cachekey, result, null, DateTime.Now.AddHours(Lib.GetInt(ConfigurationManager.AppSettings["cachetime"])), TimeSpan.Zero);
            return result;
        }
        #endregion

        #region 获取热门关键词
        public static List<string> get_hot_key(int type)
        {
            List<string> data = new List<string>();
            System.Net.WebClient MyWebClient = new System.Net.WebClient();
            string url = "";
            // Type 1 and type 2 pick their own pages. Any other value falls back to the third
            // page.
            if (type == 1)
            {
                url = "http://top.baidu.com/buzz/top10.html";
            }
            else if(type == 2)
            {
                url = "http://top.baidu.com/buzz/weekhotspot.html";
            }
            else
            {
                url = "http://top.baidu.com/buzz/top_keyword.html";
            }
            string HTML = MyWebClient.DownloadString(url);//定义一个字符串变量，获取网页源代码。
            // The lookbehind takes anchor text after a tag containing "wd=", lazily up to "</a>".
            // For example, <a href="s?wd=x">foo</a> yields "foo".
            System.Text.RegularExpressions.MatchCollection HTTP_REG = System.Text.RegularExpressions.Regex.Matches(HTML, @"(?<=wd=[^>]*>).*?(?=</a>)", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            foreach (System.Text.RegularExpressions.Match HREF_INFO in HTTP_REG)
            {
                // Matches are added in page order, and duplicates are kept.
                data.Add(HREF_INFO.ToString());
            }
            return data;
        }
        #endregion
    }
}
