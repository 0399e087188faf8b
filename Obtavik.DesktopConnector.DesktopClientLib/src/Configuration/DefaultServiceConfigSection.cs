using System;
using System.Configuration;
using System.Diagnostics;

namespace Obtavik.DesktopConnector.DesktopClientLib.Configuration
{
    /// <summary>
    /// The service that the client's app.config sets up for every user:
    /// &lt;DefaultService name="…" baseUri="…" autoStart="true" /&gt;
    /// </summary>
    public class DefaultServiceConfigSection : ConfigurationSection
    {
        public const string NAME = "DefaultService";

        [ConfigurationProperty("name", DefaultValue = "", IsRequired = false)]
        public string Name
        {
            get { return (string)this["name"]; }
        }

        [ConfigurationProperty("baseUri", IsRequired = true)]
        public string BaseUri
        {
            get { return (string)this["baseUri"]; }
        }

        [ConfigurationProperty("autoStart", DefaultValue = true, IsRequired = false)]
        public bool AutoStart
        {
            get { return (bool)this["autoStart"]; }
        }

        /// <summary>
        /// The default service, or null when the app.config has none or a wrong one
        /// </summary>
        public static ServiceInfo GetServiceInfo()
        {
            try
            {
                var section = ConfigurationManager.GetSection(NAME) as DefaultServiceConfigSection;
                if (section == null)
                {
                    return null;
                }

                ServiceInfo serviceInfo;
                string message;
                if (!ServiceInfo.TryCreateServiceInfo(section.Name, section.BaseUri, section.AutoStart, out serviceInfo, out message))
                {
                    Trace.WriteLine("Invalid default service in app.config: " + message, "ERROR");
                }
                return serviceInfo;
            }
            catch (Exception ex)
            {
                Trace.WriteLine("Could not read the default service from app.config: " + ex.Message, "ERROR");
                return null;
            }
        }
    }
}
