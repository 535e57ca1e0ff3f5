using System.Configuration;

namespace Web.Tools
{
    public static class Tiles
    {
        public static string Site
        {
            get { return ConfigurationManager.AppSettings["Site"]; }
        }
    }
}
