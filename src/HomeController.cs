/*
 * Builds the home page model from four factories created per controller instance: the banners
 * GetItensToday returns, the portfolio items ordered by Ordem ascending, the "Produto" categories,
 * and the newest blog posts.
 */
using Framework.Factories.CMS;
using Framework.Factories.Comunicacao;
using Framework.Factories.Propriedades;
using System.Linq;
using System.Web.Mvc;
using Web.Models;

namespace Web.Controllers
{
    public class HomeController : Controller
    {
        private BannerFactory faBanner = new BannerFactory();
        private Framework.Factories.Catalogo.PortfolioFactory faPortfolio = new Framework.Factories.Catalogo.PortfolioFactory();
        private CategoriaFactory faCategoria = new CategoriaFactory();
        private BlogFactory faNoticia = new BlogFactory();

        public ActionResult Index()
        {
            HomeModel c = new HomeModel();

            c.Banners = faBanner.GetItensToday();
            c.Produtos = faPortfolio.GetItens().OrderBy(a => a.Ordem);
            c.Categorias = faCategoria.GetByTipoCategoria("Produto");
            // Sorting by Data descending and then taking three keeps the three newest posts; fewer
            // posts give a shorter list.
            c.Noticias = faNoticia.GetItens().OrderByDescending(n => n.Data).Take(3);
              
            return View(c);
        }
    }
}
