/*
 * Holds one matched download entry: the registry subkey path under the current user and the Url0
 * text read from it, both starting as empty strings.
 */
using System;

namespace HotfileFixer
{
    class IdmModel
    {
        string registryKey = "";
        public String RegistryKey
        {
            get
            {
                return registryKey;
            }
            set
            {
                registryKey = value;
            }
        }

        string originalUrl = "";
        public String OriginalUrl
        {
            get
            {
                return originalUrl;
            }
            set
            {
                originalUrl = value;
            }
        }
    }
}
