/*
 * Serves test HTML from a local HttpListener that the static constructor starts once. Serve wraps
 * a body in a UTF-8 page, stores it under the next number and returns its URL. A background thread
 * answers each request by looking up the path without its leading slash.
 */
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;

// Serves the pages that the parser tests hand to a ResList, on 127.0.0.1.
static class Pages
{
    const string Prefix = "http://127.0.0.1:8199/";
    static readonly ConcurrentDictionary<string, string> pages = new ConcurrentDictionary<string, string>();
    /// <summary>
    /// Incremented atomically, so tests that run in parallel get distinct page names.
    /// </summary>
    static int count;

    static Pages()
    {
        HttpListener listener = new HttpListener();
        listener.Prefixes.Add(Prefix);
        listener.Start();
        // A background thread, so the listener loop never keeps the test process alive.
        new Thread(() =>
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                byte[] data = Encoding.UTF8.GetBytes(pages[context.Request.Url.AbsolutePath.Substring(1)]);
                context.Response.ContentType = "text/html; charset=utf-8";
                context.Response.OutputStream.Write(data, 0, data.Length);
                context.Response.Close();
            }
        }) { IsBackground = true }.Start();
    }

    public static string Serve(string html)
    {
        string name = Interlocked.Increment(ref count).ToString();
        pages[name] = "<html><head><meta charset=\"utf-8\"></head><body>\r\n" + html + "\r\n</body></html>";
        return Prefix + name;
    }

    // One link a value, e.g. Links("pg", "2,3") gives links to pg=2 and pg=3.
    public static string Links(string name, string values)
    {
        // Empty entries are skipped, and & is written as &amp; inside the href.
        return string.Concat(values.Split(',').Where(v => v.Length > 0).Select(v => "<a href=\"/s?w=x&amp;" + name + "=" + v + "\">" + v + "</a>\r\n"));
    }
}
