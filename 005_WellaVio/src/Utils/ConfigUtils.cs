/*
 * Reads typed values from appSettings. KeyExists compares key names without regard to case,
 * through ToUpper. GetValue returns defaultValue when the key is absent or StringUtils.Parse2
 * throws.
 */
using System;
using System.Configuration;

namespace WellaVio.Utils
{
    public class ConfigUtils
    {

        public static T GetValue<T>(string key, T defaultValue)
        {
            try
            {
                if (!KeyExists(key)) return defaultValue;
                return StringUtils.Parse2<T>(ConfigurationManager.AppSettings[key]);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }


        public static bool KeyExists(string key)
        {
            return Array.Exists(ConfigurationManager.AppSettings.AllKeys, p => p.ToUpper() == key.ToUpper());
        }
    }
}
