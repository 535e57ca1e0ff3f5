using System.Configuration;
using System.Linq;

namespace Web.Tools
{
    public static class Utils
    {
        public static string Site
        {
            get { return ConfigurationManager.AppSettings["Site"]; }
        }

        // tipos de anexo aceitos: nenhum que o servidor execute ou abra como página
        public static bool ExtensaoPermitida(string extensao)
        {
            return new[] { ".pdf", ".doc", ".docx", ".odt", ".rtf", ".txt", ".xls", ".xlsx", ".jpg", ".jpeg", ".png" }.Contains(extensao.ToLowerInvariant());
        }
    }
}
