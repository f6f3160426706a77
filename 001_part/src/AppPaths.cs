using System.IO;
using System.Windows.Forms;

/// <summary>
/// where the program's database is
/// </summary>
sealed class AppPaths
{
    /// <summary>
    /// The database file beside the executable.
    /// </summary>
    private static string GetDatabaseFile()
    {
        return Path.Combine(Path.GetDirectoryName(Application.ExecutablePath), "BloggerToCHM.db");
    }

    /// <summary>
    /// connection string of the database file
    /// </summary>
    public static string GetConnectionString()
    {
        return "Data Source=" + GetDatabaseFile();
    }

    /// <summary>
    /// size of the database file in bytes, as text; "0" when it is missing
    /// </summary>
    public static string GetAppFileSizeText()
    {
        FileInfo fi = new FileInfo(GetDatabaseFile());
        return fi.Exists ? fi.Length.ToString() : "0";
    }
}
