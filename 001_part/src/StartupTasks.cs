/// <summary>
/// the last start-up step
/// </summary>
sealed class StartupTasks
{
    /// <summary>
    /// Prepares the database on its own thread; when it is done the blog list is refreshed
    /// (ApplicationHost.OnDatabaseReady).
    /// </summary>
    public static void Run()
    {
        SqliteStore.InitializeDatabaseAsync();
    }
}
