/*
 * Reads and writes application settings and connection strings through ConfigurationManager.
 * GetAppConfig finds a key with IndexOfAppConfig, which ignores case, and returns an empty string
 * when the key is absent. AddOrUpdateAppSettings writes to the executable's own config file, saves
 * it and refreshes the section so later reads in the same process see the new value.
 */
using System;
using System.Configuration;

namespace WellaVio.Applications
{
    public class AppConfig
    {
        public static string GetAppConfig(string key)
        {
            var index = IndexOfAppConfig(key);
            // Get(index) reads by position, so the index must come from the same AppSettings key
            // order, and a missing key (-1) yields "" rather than null.
            return index == -1 ? "" : ConfigurationManager.AppSettings.Get(index);
        }

        /// <summary>
        /// Sets the appsetting in the exe.config file.
        /// Use this method whenever the app will actively modify the exe.config file
        /// </summary>
        public static bool AddOrUpdateAppSettings(string key, string value)
        {
            try
            {
                var configFile = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
                var settings = configFile.AppSettings.Settings;
                if (settings[key] == null)
                {
                    settings.Add(key, value);
                }
                else
                {
                    settings[key].Value = value;
                }
                configFile.Save(ConfigurationSaveMode.Modified);
                // Without this refresh, ConfigurationManager.AppSettings would go on returning its
                // cached values after the save.
                ConfigurationManager.RefreshSection(configFile.AppSettings.SectionInformation.Name);
                return true;
            }
            catch (Exception)
            {
                Console.WriteLine("Error writing app settings");
                return false;
            }
        }

        public static string GetConnectionString(string database)
        {
            // For an unknown name the indexer yields null, and reading ConnectionString from it
            // then throws.
            return ConfigurationManager.ConnectionStrings[database].ConnectionString;
        }

        public static int IndexOfAppConfig(string key)
        {
            for (var i = 0; i < ConfigurationManager.AppSettings.Keys.Count; i++)
            {
                // Both sides are upper-cased, so "port" matches "PORT"; the first match in key
                // order wins.
                if (ConfigurationManager.AppSettings.Keys[i].ToUpper() == key.ToUpper()) return i;
            }
            return -1;
        }
    }
}
