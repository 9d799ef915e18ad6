/*
 * One search hit: title, url, description and link date, empty by default.
 */
namespace Search
{
    /// <summary>
    /// 一条搜索结果
    /// </summary>
    public class Result
    {
        public string title = "";
        public string url = "";
        public string description = "";
        public string linkdate = "";
    }
}
