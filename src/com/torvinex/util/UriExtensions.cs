using System;
using System.Collections.Generic;
using System.Linq;

namespace com.torvinex.util
{
    public static class UriExtensions
    {
        public static Dictionary<string, string> ParseQueryString(this Uri uri)
        {
            var result = new Dictionary<string, string>();
            foreach (string[] pair in uri.Query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2)))
            {
                result[Uri.UnescapeDataString(pair[0])] = pair.Length > 1 ? Uri.UnescapeDataString(pair[1].Replace('+', ' ')) : string.Empty;
            }
            return result;
        }
    }
}
