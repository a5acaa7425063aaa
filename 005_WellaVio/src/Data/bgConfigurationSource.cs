using System.Configuration;
using Microsoft.Practices.EnterpriseLibrary.Common.Configuration;
using System;

namespace WellaVio.Data
{

	class bgConfigurationSource : IConfigurationSource
	{
        IDBBase _db;

		/// <summary>
		/// _db is only set by these two constructors. An instance made with a public constructor
		/// reads "connectionStrings" from the file.
		/// </summary>
		internal bgConfigurationSource(IDBBase db):this()
		{
            _db = db;
		}

        internal bgConfigurationSource(IDBBase db, string ConfigFile)
            : this(ConfigFile)
        {
            _db = db;
        }

		Configuration config;

		public bgConfigurationSource()
		{
			try
			{
				// If opening the config fails, config stays null and other sections return null.
				config=ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.None);
			}
			catch
			{}
		}

        public bgConfigurationSource(string ConfigFile)
        {
            try
            {
                config = ConfigurationManager.OpenExeConfiguration(ConfigFile);
            }
            catch { }
        }

		public ConfigurationSection GetSection(string sectionName)
		{
			// A non-empty database connection string replaces the file's connectionStrings with
			// one entry named after _db. An empty one, or no _db, falls back to the file (null
			// when it could not be opened).
			if (sectionName == "connectionStrings")
			{
                string s = _db != null ? _db.ConnectionString : null;
                if (String.IsNullOrEmpty(s))
                    return config != null ? config.GetSection(sectionName) : null;

				return new ConnectionStringsSection {
				ConnectionStrings = {new ConnectionStringSettings (_db.Name,s) {ProviderName=_db.ProviderName }}
			};
			}
			else 
                return config!=null?config.GetSection(sectionName):null;

		}

		/// <summary>
		/// Adding, removing and change notifications do nothing here, so edits are never persisted.
		/// </summary>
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
