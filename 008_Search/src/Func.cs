namespace Search
{
    public class Func
    {
        /// <summary>
        /// 网址是否被屏蔽 (setting filter_url)
        /// </summary>
        public static bool is_filter_url(string url)
        {
            return is_filter(url, LibConst.get("filter_url"));
        }

        /// <summary>
        /// 文字是否含屏蔽词 (setting filter_key)
        /// </summary>
        public static bool is_filter_key(string text)
        {
            return is_filter(text, LibConst.get("filter_key"));
        }

        // True when the text contains one of the comma-separated entries; an empty entry never matches.
        private static bool is_filter(string text, string entries)
        {
            foreach (string entry in entries.Split(','))
            {
                if (entry.Length > 0 && text.Contains(entry))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
