/*
 * Registers the URL routes at startup. The two literal contato routes are added before the generic
 * pattern so that they are matched first.
 */
using System.Web.Mvc;
using System.Web.Routing;

namespace Web
{
    public class MvcApplication : System.Web.HttpApplication
    {
        protected void Application_Start()
        {
            RouteTable.Routes.MapRoute("contato", "contato", new { controller = "Contato", action = "Index" });
            // Without this route, contato/sucesso would fall to Default as controller "contato"
            // and action "sucesso".
            RouteTable.Routes.MapRoute("contato.sucesso", "contato/sucesso", new { controller = "Contato", action = "Sucesso" });
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}", new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }
    }
}
