/*
 * Supplies configuration sections to the Enterprise Library data factory without the connection
 * string having to live in the application's config file. The connectionStrings section is built
 * on the fly, holding one entry named CDB made from the provider and string given to the
 * constructor. The exe config's own section is used only when that string is empty and the config
 * was opened. Other sections come from the exe config when it is available. Saving and change
 * notification are accepted but do nothing.
 */
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System;
using System.Configuration;
using System.Resources;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace WellaVio.Data.Access.Database
{
    public class bgCustomDataBaseConfigurationSource : IConfigurationSource
    {
        private System.Configuration.Configuration config;
        private String _ProviderName;

        public bgCustomDataBaseConfigurationSource(String ProviderName, String ConnectionString)
            : this(ProviderName, ConnectionString, true)
        {
          
        }
        private String _ConnectionString;
        /// <summary>
        /// With checkconfig false the exe config is never opened, so only the built
        /// connectionStrings section is served. A failure while opening is logged and leaves config
        /// null instead of throwing.
        /// </summary>
        public bgCustomDataBaseConfigurationSource(String ProviderName, String ConnectionString, bool checkconfig)
        {
            try
            {
                _ProviderName = ProviderName;
                _ConnectionString = ConnectionString;
                if (!checkconfig)
                    return;
                config = ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
            }
            catch (Exception ex)
            {
                WellaVio.Applications.bgApplicationBase.Log("bgCustomDataBaseConfigurationSource:" + ex.ToString(), System.Diagnostics.EventLogEntryType.Error);
            }

        }

        public ConfigurationSection GetSection(string sectionName)
        {
            if (sectionName == "connectionStrings")
            {
                // With no connection string given, the named entry comes from the config file.
                if (string.IsNullOrEmpty(_ConnectionString) && config != null)
                    return config.GetSection(sectionName);
                var section = new ConnectionStringsSection();

                // CDB is the name that most bgCustomDataBase constructors ask the factory to
                // create.
                var settings = new ConnectionStringSettings("CDB", _ConnectionString, _ProviderName);
                section.ConnectionStrings.Add(settings);
                return section;
            }
            return config == null ? null : config.GetSection(sectionName);
        }

        public void Add(IConfigurationParameter saveParameter, string sectionName, ConfigurationSection configurationSection)
        {
        }

        public void Remove(IConfigurationParameter removeParameter, string sectionName)
        {
        }

        public void AddSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler)
        {
        }

        public void RemoveSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler)
        {
        }
    }
}
