using System.Globalization;

public static class ScoreTracker
{
    // With commas; shortened, a million and up shows in thousands: 1234567 gives "1,234K".
    public static string GetCommaShortenedScore(long score, bool shorten)
    {
        bool thousands = shorten && score >= 1000000;
        return (thousands ? score / 1000 : score).ToString("N0", CultureInfo.InvariantCulture) + (thousands ? "K" : "");
    }
}
