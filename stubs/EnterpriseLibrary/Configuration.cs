// Stand-in for Microsoft Enterprise Library Common (Microsoft.Practices.EnterpriseLibrary.Common):
// the configuration-source contract that the data layer's own sources implement. Enterprise
// Library is not served by the package registries; only the members the code uses are here.
using System;
using System.Configuration;

namespace Microsoft.Practices.EnterpriseLibrary.Common.Configuration
{
    /// <summary>Raised by a configuration source when a watched section changes.</summary>
    public delegate void ConfigurationChangedEventHandler(object sender, EventArgs e);

    /// <summary>Identifies where a section is saved to or removed from.</summary>
    public interface IConfigurationParameter
    {
    }

    /// <summary>A source of configuration sections, read by the database factory.</summary>
    public interface IConfigurationSource
    {
        ConfigurationSection GetSection(string sectionName);
        void Add(IConfigurationParameter saveParameter, string sectionName, ConfigurationSection configurationSection);
        void Remove(IConfigurationParameter removeParameter, string sectionName);
        void AddSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler);
        void RemoveSectionChangeHandler(string sectionName, ConfigurationChangedEventHandler handler);
    }
}
