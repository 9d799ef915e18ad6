/*
 * Each test serves a page, builds an engine's ResList from its URL and reads what it parsed: the
 * hit list, the result count text, the related keywords and the page count. Fields flattens a hit
 * into an array, so a whole hit is compared in one assertion. Assert.Single also checks that the
 * second hit on each page is left out of GetList.
 */
using Search;
using Xunit;

// Soso, Bing, Google and Youdao on small pages served over HTTP, and the page count of Sogou and
// Baidu, whose hits pass through Func; line breaks in the pages are stripped by each constructor.
public class ParserTests
{
    static string[] Fields(Result hit)
    {
        return new[] { hit.title, hit.url, hit.description, hit.linkdate };
    }

    [Fact]
    public void Soso_reads_hits_count_and_keys()
    {
        IResList res = new Search.Soso.ResList(Pages.Serve(
            "<div id=\"sInfo\">搜索到约2项结果</div><ol  ><li><h3><a href=\"http://a.example/\">Alpha\r\n one</a></h3><p>About alpha</p>" +
            "<cite>a.example/ 2012-03-08</cite></li><li><h3><a href=\"http://b.example/\">B</a></h3><p>b</p><cite>b</cite></li></ol>" +
            "<div id=\"rel\"><a href=\"/q?w=k1\">k1</a> <a href=\"/q?w=k2\">k2</a></div>"));
        // Line breaks are stripped, so the title keeps only the space, and the slash after the
        // host is dropped from the cite text.
        Assert.Equal(new[] { "Alpha one", "http://a.example/", "About alpha", "a.example 2012-03-08" }, Fields(Assert.Single(res.GetList())));
        Assert.Equal("搜索到约2项结果", res.GetResCount());
        Assert.Equal(new[] { "k1", "k2" }, res.GetKeys());
    }


    [Fact]
    public void Bing_reads_hits_count_and_keys()
    {
        IResList res = new Search.Bing.ResList(Pages.Serve(
            "<span id=\"count\">共 2 条结果</span><ul><li><div class=\"sa_cc\"><h3><a href=\"http://a.example/\"><strong>Alpha</strong> one</a></h3>" +
            "<p>About <strong>alpha</strong></p><cite>a.example</cite></div></li>\r\n<li><div class=\"sa_cc\"><h3><a href=\"http://b.example/\">B</a></h3>" +
            "<p>b</p><cite>b</cite></div></li></ul><div id=\"sw_rel\"><ul><li><a href=\"#\"><strong>k1</strong></a></li><li><a href=\"#\">k2</a></li></ul></div>"));
        // <strong> marks become <em> in both title and description, and the date-less cite stays
        // as given.
        Assert.Equal(new[] { "<em>Alpha</em> one", "http://a.example/", "About <em>alpha</em>", "a.example" }, Fields(Assert.Single(res.GetList())));
        Assert.Equal("共 2 条结果", res.GetResCount());
        Assert.Equal(new[] { "k1", "k2" }, res.GetKeys());
    }


    [Fact]
    public void Google_detects_the_charset_and_reads_hits_count_and_keys()
    {
        IResList res = new Search.Google.ResList(Pages.Serve(
            "<div id=resultStats>找到约 2 条结果</div><ol><li class=g><h3><a href=\"http://a.example/\" class=\"r\">搜索 Alpha</a></h3>" +
            "<div class=\"s\">About alpha<br><span class=f><cite>a.<b>example</b>/ 2012</cite></span></div></li>\r\n" +
            "<li class=g><h3><a href=\"http://b.example/\" class=\"r\">B</a></h3><div class=\"s\">b<br><span class=f><cite>b</cite></span></div></li></ol>" +
            "<div id=brs><div><a href=\"#\">k1</a> <a href=\"#\">k2</a></div></div>"));
        // The Chinese title only comes through if the page charset is detected correctly; the <b>
        // tags inside the cite are removed but the slash is kept.
        Assert.Equal(new[] { "搜索 Alpha", "http://a.example/", "About alpha", "a.example/ 2012" }, Fields(Assert.Single(res.GetList())));
        Assert.Equal("找到约 2 条结果", res.GetResCount());
        Assert.Equal(new[] { "k1", "k2" }, res.GetKeys());
    }


    [Fact]
    public void Youdao_reads_hits_count_and_keys()
    {
        IResList res = new Search.Youdao.ResList(Pages.Serve(
            "<span class=\"fr\">共约2条结果</span><ul id=\"results\"><li><h3><a href=\"http://a.example/\"><span id=\"title0\"><span class=\"hl\">Alpha</span> one</span></a></h3>" +
            "<p>About <span class=\"hl\">alpha</span></p><span class=\"l\">a.example 2012-03-08</span></li>\r\n" +
            "<li><h3><a href=\"http://b.example/\"><span id=\"title1\">B</span></a></h3><p>b</p><span class=\"l\">b</span></li></ul>" +
            "<table id=\"relatedKeys\"><tr><td><a href=\"#\">k1</a></td><td><a href=\"#\">k2</a></td></tr></table>"));
        // Highlight spans become <em>, and the span wrapping the title is removed.
        Assert.Equal(new[] { "<em>Alpha</em> one", "http://a.example/", "About <em>alpha</em>", "a.example 2012-03-08" }, Fields(Assert.Single(res.GetList())));
        Assert.Equal("共约2条结果", res.GetResCount());
        Assert.Equal(new[] { "k1", "k2" }, res.GetKeys());
    }

    /// <summary>
    /// The cases show Soso and Sogou pager values read as page numbers, while the others map:
    /// Bing's first=31 gives 4 and first=11 gives 2, Google's and Youdao's start=30 gives 4 and
    /// start=10 gives 2, Baidu's pn=10 gives 2. Repeated trailing values show the second-to-last
    /// link is read, and a single link is read as it stands. With no pager, Soso gives 0 and the
    /// others give 1.
    /// </summary>
    [Theory]
    [InlineData("soso", "2,3,4,2", 4)]
    [InlineData("soso", "2", 2)]
    [InlineData("soso", "2,2", 2)]
    [InlineData("soso", null, 0)]
    [InlineData("bing", "11,21,31,11", 4)]
    [InlineData("bing", "11", 2)]
    [InlineData("bing", "11,11", 2)]
    [InlineData("bing", null, 1)]
    [InlineData("google", "10,20,30,10", 4)]
    [InlineData("google", "10", 2)]
    [InlineData("google", "10,10", 2)]
    [InlineData("google", null, 1)]
    [InlineData("youdao", "10,20,30,10", 4)]
    [InlineData("youdao", "10", 2)]
    [InlineData("youdao", "10,10", 2)]
    [InlineData("youdao", null, 1)]
    [InlineData("sogou", "2,2", 2)]
    [InlineData("baidu", "10,10", 2)]
    public void Pages_come_from_the_second_to_last_pager_link(string engine, string values, int pages)
    {
        IResList res;
        switch (engine)
        {
            // A null value serves an empty body, which tests the page count with no pager at all.
            case "soso": res = new Search.Soso.ResList(Pages.Serve(values == null ? "" : "<div class=\"pg\">" + Pages.Links("pg", values) + "</div>")); break;
            case "bing": res = new Search.Bing.ResList(Pages.Serve(values == null ? "" : "<div class=\"sb_pag\"><ul>" + Pages.Links("first", values) + "</ul></div>")); break;
            case "google": res = new Search.Google.ResList(Pages.Serve(values == null ? "" : "<div id=navcnt><table><tr>" + Pages.Links("start", values) + "</tr></table></div>")); break;
            // Sogou and Baidu always get a pager, because they have no null case.
            case "sogou": res = new Search.Sogou.ResList(Pages.Serve("<div class=\"p\">" + Pages.Links("page", values) + "</div>")); break;
            case "baidu": res = new Search.Baidu.ResList(Pages.Serve("<p id=\"page\">" + Pages.Links("pn", values) + "</p>")); break;
            // Youdao is the default branch, reached by the name youdao.
            default: res = new Search.Youdao.ResList(Pages.Serve(values == null ? "" : "<div class=\"pagination\">" + Pages.Links("start", values) + "</div>")); break;
        }
        Assert.Equal(pages, res.GetPages());
    }
}
