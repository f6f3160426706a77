using System.Configuration;

namespace SFDown.Common.Config
{
    public static class ConfigSetGet
    {
        /// <summary>
        /// The appSettings value of the key in the running program's config file, or null.
        /// </summary>
        public static string GetConfigData(string key)
        {
            return ConfigurationManager.AppSettings[key];
        }
    }
}
