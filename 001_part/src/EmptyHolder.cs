sealed class EmptyHolder
{
    /// <summary>
    /// Drops the cached appSettings so the settings are read from the .config file anew.
    /// </summary>
    public static void LoadFromConfig()
    {
        // Only the cache is dropped; the next appSettings read goes to the file.
        System.Configuration.ConfigurationManager.RefreshSection("appSettings");
    }
}
