/*
 * Reads the site name from appSettings on every access; a missing SiteName key yields null.
 */
using System.Configuration;

namespace EvreTix.Components
{
    public static class SiteConfig
    {
        public static class SiteInfo
        {
            public static string SiteName
            {
                get { return ConfigurationManager.AppSettings["SiteName"]; }
            }
        }
    }
}
