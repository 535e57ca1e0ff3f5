/*
 * Provides a child-only partial that lists the services ServicoFactory returns, ordered by Extra1.
 */
using System.Linq;
using System.Web.Mvc;
using Framework.Factories.Comunicacao;

namespace Web.Controllers
{
    public class SharedController : Controller
    {
        private ServicoFactory faServico = new ServicoFactory();

        [ChildActionOnly]
        public ActionResult _Servicos()
        {

            return PartialView(faServico.GetItens().OrderBy(a => a.Extra1));
        }


    }
}
