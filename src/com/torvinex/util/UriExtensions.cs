/*
 * Turns a URI's query into a URL-decoded dictionary; keyless entries are dropped, and a repeated
 * key gives its values comma-joined.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;

namespace com.torvinex.util
{
    public static class UriExtensions
    {
        public static Dictionary<string, string> ParseQueryString(this Uri uri)
        {
            var query = HttpUtility.ParseQueryString(uri.Query);
            return query.AllKeys.Where(k => k != null).ToDictionary(k => k, k => query[k]);
        }
    }
}
