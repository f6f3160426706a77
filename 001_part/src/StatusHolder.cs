using System;
using System.IO;

sealed class StatusHolder
{
    private static String status;

    /// <summary>
    /// Reads where the program's settings file is and logs it; a missing file is logged as an
    /// error, since every setting then reads as empty.
    /// </summary>
    public static void Load()
    {
        status = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
        if (File.Exists(status))
        {
            Logger.WriteLog("Settings: " + status, Logger.LogLevel.Normal);
        }
        else
        {
            Logger.WriteLog("Settings file missing: " + status, Logger.LogLevel.ErorrCore);
        }
    }
}
