/*
 * Downloads one results page when constructed and strips CR and LF, so every method can scrape
 * that single string with non-greedy regexes and lookarounds. The getters only read the stored
 * text, so they may be called in any order and repeatedly.
 */
using System.Text.RegularExpressions;
using DotNet;
using System.Collections.Generic;
using System.Net;
using System;

namespace Search.Baidu
{
	public class ResList : IResList
	{
		private string _s = "";
		public ResList(string url)
		{
			WebClient client=new WebClient();
			// Removing line breaks matters because '.' does not match '\n' without Singleline, so
			// matches could not span the former lines.
			_s = Regex.Replace(Regex.Replace(client.DownloadString(url), "\r", ""), "\n", "");
		}


		public List<Result> GetList()
		{
			var results = new List<Result>();
			var matches = Regex.Matches(_s, "(?<=class=[\"]{0,1}f[\"]{0,1}>).*?(?=</td>)");
			var html = "";
			Result result;
			foreach (Match match in matches)
			{
				html = match.ToString();
				result = new Result();
				result.title = Regex.Match(html, "<font size=\"3\">.*?(?=</a>)").ToString();
				// Titles of zero or one character count as non-results and are skipped.
				if (result.title.Trim().Length > 1)
				{
					result.url = Regex.Match(html, "(?<=href=\").*?(?=\")").ToString();
					result.description = Regex.Match(html, "<font size=[\"]{0,1}-1[\"]{0,1}>.*?(?=<br)").ToString();
					result.linkdate = Regex.Match(html, "<font color=\"#008000\">.*?</font>").ToString();
					results.Add(result);
				}
			}

			return results;
		}


		public string GetResCount()
		{
			var match = Regex.Match(_s, "(?<=<td align=\"right\" nowrap>).*?(?=</td>)");
			// A fixed phrase is removed, leaving just the count text.
			return match.ToString().Replace("百度一下，", "");
		}

		public int GetPages()
		{
			var lastOffset = 0;
			var pager = Regex.Match(_s, "(?<=class=\"p\">).*?</div>");
			if (pager != null)
			{
				var offsets = Regex.Matches(pager.ToString(), "(?<=pn=)\\d*");
				if (offsets.Count >= 2)
				{
					// With two or more pn values, the second-to-last one is taken as the last
					// page offset.
					lastOffset = Lib.GetInt(offsets[offsets.Count - 2]);
				}
				else if (offsets.Count == 1)
				{
					lastOffset = Lib.GetInt(offsets[0]);
				}
			}

			// Page offsets step by ten: a last offset of 20 gives 20/10+1 = 3 pages, and no
			// offsets gives 1.
			return (lastOffset / 10) + 1;
		}

		public List<string> GetKeys()
		{
			var list = new List<string>();

			var table = Regex.Match(_s, "class=\"f14\">.*?</table>");
			if (table!=null)
			{
				var links = Regex.Matches(table.ToString(), "<a.*?>.*?</a>");
				foreach (Match link in links)
				{
					// Only the link text captured in group 1 is kept.
					list.Add(Regex.Replace(link.ToString(), "<a.*?>(.*?)</a>", "$1"));
				}
			}

			return list;
		}
	}
}
