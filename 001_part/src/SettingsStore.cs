using System.Configuration;

/// <summary>
/// the program's appSettings
/// </summary>
sealed class SettingsStore
{
    /// <summary>
    /// Value of a setting, or an empty string when it is not set. Read from the .config file each
    /// time, so a value saved in Options is seen at once (Mono's RefreshSection reloads nothing).
    /// </summary>
    public static string GetSetting(string key)
    {
        KeyValueConfigurationElement setting = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None).AppSettings.Settings[key];
        return setting == null ? string.Empty : setting.Value;
    }
}
