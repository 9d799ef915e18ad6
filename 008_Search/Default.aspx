<%@ Page Language="C#" %>
<%@ Import Namespace="System.Text" %>
<%@ Import Namespace="Search" %>
<%@ Import Namespace="DotNet" %>
<script runat="server">
    /**
     * Default.aspx?wd=关键词&t=引擎&p=页码 搜索结果; 无关键词时为首页 (?hot=1 今日, 2 本周, 3 总排行)
     */
    protected void Page_Load(object sender, EventArgs e)
    {
        string wd = Lib.GetString(Request.QueryString["wd"]).Trim();
        StringBuilder sb = new StringBuilder();
        if (wd.Length == 0)
        {
            int hot = Lib.GetInt(Request.QueryString["hot"]);
            foreach (string key in LibConst.get_hot_key(hot < 1 ? 1 : hot))
            {
                sb.AppendFormat("<a href=\"Default.aspx?wd={0}\">{1}</a> ", HttpUtility.UrlEncode(HttpUtility.HtmlDecode(key)), key);
            }
            Response.Write(LibConst.get_templete("templete/index").Replace("{hot}", sb.ToString()));
            return;
        }

        string t = Lib.GetString(Request.QueryString["t"]);
        if (Array.IndexOf(new string[] { "baidu", "google", "bing", "sogou", "soso", "youdao" }, t) < 0)
        {
            t = "baidu";
        }
        int p = Lib.GetInt(Request.QueryString["p"]);
        if (p < 1)
        {
            p = 1;
        }
        string url = string.Format(LibConst.get(t), HttpUtility.UrlEncode(wd), p, (p - 1) * 10, (p - 1) * 10 + 1);
        IResList res;
        switch (t)
        {
            case "google": res = new Search.Google.ResList(url); break;
            case "bing": res = new Search.Bing.ResList(url); break;
            case "sogou": res = new Search.Sogou.ResList(url); break;
            case "soso": res = new Search.Soso.ResList(url); break;
            case "youdao": res = new Search.Youdao.ResList(url); break;
            default: res = new Search.Baidu.ResList(url); break;
        }

        foreach (Result r in res.GetList())
        {
            sb.AppendFormat("<li><a href=\"{0}\" target=\"_blank\">{1}</a><p>{2}</p><span>{3}</span></li>", r.url, r.title, r.description, r.linkdate);
        }
        StringBuilder pages = new StringBuilder();
        for (int i = 1; i <= res.GetPages(); i++)
        {
            pages.AppendFormat("<a href=\"Default.aspx?wd={0}&amp;t={1}&amp;p={2}\">{2}</a> ", HttpUtility.UrlEncode(wd), t, i);
        }
        StringBuilder keys = new StringBuilder();
        foreach (string key in res.GetKeys())
        {
            keys.AppendFormat("<a href=\"Default.aspx?wd={0}&amp;t={1}\">{2}</a> ", HttpUtility.UrlEncode(HttpUtility.HtmlDecode(key)), t, key);
        }
        Response.Write(LibConst.get_templete("templete/list").Replace("{count}", res.GetResCount()).Replace("{list}", sb.ToString())
            .Replace("{pages}", pages.ToString()).Replace("{keys}", keys.ToString()).Replace("{keyword}", HttpUtility.HtmlEncode(wd)));
    }
</script>
