using com.torvinex.pangolin.model;

namespace com.torvinex.pangolin.util
{
    public static class LeaderboardUtil
    {
        // The entry's name, prefixed with its alliance tag when it has one.
        public static string GetName(GlobalLeaderboardModel.Entry entry)
        {
            return entry.Clide != null && PlayerAlliance.Registry.TryGetValue(entry.Clide, out string alliance) ? "[" + alliance + "] " + entry.Name : entry.Name;
        }
    }
}
