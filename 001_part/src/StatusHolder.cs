using System;
using System.IO;

sealed class StatusHolder
{
    private static String configFile;

    /// <summary>
    /// Reads where the program's settings file is and logs it; a missing file is logged as an
    /// error, since every setting then reads as empty.
    /// </summary>
    public static void Load()
    {
        // This is the path the runtime reads appSettings from. It is logged whether or not the
        // file exists, and a missing file does not stop the program.
        configFile = AppDomain.CurrentDomain.SetupInformation.ConfigurationFile;
        if (File.Exists(configFile))
        {
            Logger.WriteLog("Settings: " + configFile, Logger.LogLevel.Normal);
        }
        else
        {
            Logger.WriteLog("Settings file missing: " + configFile, Logger.LogLevel.ErorrCore);
        }
    }
}
