public static class NumberExtension
{
    /// <summary>
    /// A number of seconds as hh:mm:ss, e.g. 3725 is 01:02:05; the hours go past 24.
    /// </summary>
    public static string FormatSecondsToHHMMSS(this int seconds)
    {
        return $"{seconds / 3600:00}:{seconds / 60 % 60:00}:{seconds % 60:00}";
    }
}
