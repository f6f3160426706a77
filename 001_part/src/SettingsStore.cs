using System.Configuration;

/// <summary>
/// the program's appSettings
/// </summary>
sealed class SettingsStore
{
    /// <summary>
    /// value of a setting, or an empty string when it is not set
    /// </summary>
    public static string GetSetting(string key)
    {
        return ConfigurationManager.AppSettings[key] ?? string.Empty;
    }
}
