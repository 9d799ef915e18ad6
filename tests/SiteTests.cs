/*
 * Runs the whole site over HTTP. Site finds start.sh by climbing up from the test binaries'
 * directory, runs it with bash and polls the home page until it answers. xunit shares one Site
 * across all SiteTests and disposes it after them.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using Xunit;

// Starts the site with the project's start.sh (the engines' stand-in, fastcgi-mono-server4 and
// nginx) and stops it after the tests, also when one fails.
public class Site : IDisposable
{
    readonly Process start;

    public Site()
    {
        string root = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(root, "start.sh")))
        {
            // TrimEnd drops a trailing slash, so each pass removes one folder: for example,
            // /a/b/bin/ becomes /a/b.
            root = Path.GetDirectoryName(root.TrimEnd('/'));
        }
        start = Process.Start(new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = root, UseShellExecute = false });
        for (int i = 0; i < 120; i++)
        {
            try
            {
                // Only a failure with no HTTP response, such as a refused connection, is retried;
                // an error page ends the wait at once by throwing.
                Get("");
                return;
            }
            catch (WebException e) when (e.Response == null)
            {
                Thread.Sleep(1000);
            }
        }
        // A constructor that throws leaves no fixture to dispose, so the script is stopped here.
        Dispose();
        throw new TimeoutException("the site did not answer on http://127.0.0.1:8080/");
    }

    public string Get(string query)
    {
        using (WebClient client = new WebClient { Encoding = Encoding.UTF8 })
        {
            return client.DownloadString("http://127.0.0.1:8080/Default.aspx" + query);
        }
    }

    public void Dispose()
    {
        // TERM goes to the bash process, and the wait for it to exit is then capped at ten
        // seconds.
        Process.Start("kill", "-TERM " + start.Id).WaitForExit();
        start.WaitForExit(10000);
    }
}

public class SiteTests : IClassFixture<Site>
{
    readonly Site site;

    public SiteTests(Site site)
    {
        this.site = site;
    }

    [Fact]
    public void Home_page_lists_the_hot_keywords_of_each_list()
    {
        Assert.Contains(">天气预报</a>", site.Get(""));
        Assert.Contains(">笔记本</a>", site.Get("?hot=2"));
        Assert.Contains(">小说</a>", site.Get("?hot=3"));
        // hot selects which keyword list the home page shows; list 1 lacks this word.
        Assert.DoesNotContain(">小说</a>", site.Get("?hot=1"));
    }

    [Fact]
    public void Blank_keyword_gives_the_home_page()
    {
        // The + decodes to a space, so the keyword is blank.
        Assert.Contains(">天气预报</a>", site.Get("?wd=+&t=bing"));
    }

    [Theory]
    [InlineData("baidu")]
    [InlineData("google")]
    [InlineData("bing")]
    [InlineData("sogou")]
    [InlineData("soso")]
    [InlineData("youdao")]
    public void Search_shows_the_engines_hits_count_pages_and_keys(string t)
    {
        string page = site.Get("?wd=web&t=" + t);
        Assert.Contains("<a href=\"http://www.w3.example.org/standards/webdesign/\" target=\"_blank\">Web Design and Applications</a><p>", page);
        Assert.Matches("<p>[^<]*22[^<]*</p>", page);
        Assert.Contains("<a href=\"Default.aspx?wd=web&amp;t=" + t + "&amp;p=3\">3</a>", page);
        Assert.Contains("<a href=\"Default.aspx?wd=Design&amp;t=" + t + "\">Design</a>", page);
        // Page 2 shows a different set of hits from page 1.
        page = site.Get("?wd=web&t=" + t + "&p=2");
        Assert.Contains(">Web 安全 基础</a>", page);
        Assert.DoesNotContain(">Web Design and Applications</a>", page);
    }

    [Fact]
    public void Filters_drop_a_blocked_address_on_sogou_and_a_blocked_word_on_baidu()
    {
        // Each filter is checked both ways: the blocked item vanishes from one engine and still
        // shows on the other.
        string sogou = site.Get("?wd=web&t=sogou"), baidu = site.Get("?wd=web&t=baidu");
        Assert.DoesNotContain("ads.example.net", sogou);
        Assert.Contains(">Web 广告 投放 指南</a>", sogou);
        Assert.DoesNotContain("广告", baidu);
        Assert.Contains("ads.example.net", baidu);
    }
}
