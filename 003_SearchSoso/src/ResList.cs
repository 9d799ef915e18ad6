/*
 * Downloads a search result page once in the constructor and keeps its HTML in _s. The methods
 * then pull result entries, the result count, a page number and the related keywords out of that
 * single string with lookaround regexes. They can be called in any order after construction.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
namespace Search.Soso
{
	public class ResList:IResList
	{
		private string _s = "";
		public ResList(string url)
		{
			WebClient client = new WebClient();

			// Newlines are removed because '.' in the patterns below does not match '\n', so lazy
			// '.*?' spans could not cross lines otherwise.
			_s = Regex.Replace(Regex.Replace(client.DownloadString(url), "\r", ""), "\n", "");
		}
		public List<Result> GetList()
		{
			List<Result> reslist = new List<Result>();
			MatchCollection List = Regex.Matches(_s, @"(?<=<li  >).*?(?=</li>)");//分成一个个单元，List里面包含了每个结果的源码
			string tmp;
			Result r;
			foreach (Match match in List)
			{
				tmp = match.ToString();
				r = new Result();
				r.title = Regex.Match(tmp, @"(?<=<h3><a.*?>).*?(?=</a></h3>)").ToString();//得到title
				// Entries whose trimmed title is empty or one character long are skipped.
				if (r.title.Trim().Length > 1)
				{
					r.url = Regex.Match(tmp, @"(?<=href="").*?(?="")").ToString();//得到url
					r.description = Regex.Match(tmp, @"(?<=<p>).*?(?=</p>)").ToString();//得到描述
					// Every slash is stripped from the cite text, so "a/b" becomes "ab".
					r.linkdate = Regex.Match(tmp, @"(?<=<cite>).*?(?=</cite>)").ToString().Replace("/", "");
					reslist.Add(r);
				}
			}
			return reslist;
		}
		public string GetResCount()
		{
			Match resCount = Regex.Match(_s, @"(?<=class=""n_r"">).*?(?=</div>)");

			return resCount.ToString();

		}//获取查到的结果总数
		public int GetPages()
		{
			int pages = 0;
			Match s = Regex.Match(_s, @"(?<=class=""pg"">).*?</div>");
			if (s != null)
			{
				MatchCollection m = Regex.Matches(s.ToString(), @"(?<=pg=)\d*");
				// With two or more pg= numbers the second-to-last is taken as the page count.
				if (m.Count >= 2)
				{
					pages = DotNet.Lib.GetInt(m[m.Count-2]);
				}
				else if (m.Count == 1)
				{
					pages = DotNet.Lib.GetInt(m[0]);
				}
			}
			return pages;
		}
		public List<string> GetKeys()
		{
			List<string> keys = new List<string>();
			Match match = Regex.Match(_s, @"class=""tj"".*?</div>");
			if (match != null)
			{
				MatchCollection ms = Regex.Matches(match.ToString(), @"<a.*?>.*?</a>");
				foreach (Match m in ms)
				{
					// Only the inner text of each anchor is kept.
					keys.Add(Regex.Replace(m.ToString(), @"<a.*?>(.*?)</a>", "$1"));
				}
			}
			return keys;
		}
	}
}
