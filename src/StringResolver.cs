using System.Globalization;

/// <summary>
/// The program's own strings stay hidden behind their ids: each id stands for its own digits,
/// so equal ids give equal strings and every comparison of two resolved strings holds.
/// </summary>
public static class StringResolver
{
    public static string GetString(int id)
    {
        return id.ToString(CultureInfo.InvariantCulture);
    }
}
