/*
 * Serves the product catalogue. The index model carries the "Produto" categories, the detail page
 * looks up one portfolio item by URL, and a child action renders the same category list as a
 * partial.
 */
using Framework.Factories.Catalogo;
using Framework.Factories.Propriedades;
using System.Linq;
using System.Web.Mvc;
using Web.Models;

namespace Web.Controllers
{
    public class ProdutoController : Controller
    {
        private PortfolioFactory faProduto = new PortfolioFactory();

        private CategoriaFactory faCategoria = new CategoriaFactory();

        public ActionResult Index()
        {
            ProdutoModel produto = new ProdutoModel();
            produto.Categorias = faCategoria.GetByTipoCategoria("Produto");
            return View(produto);
        }

             
        public ActionResult Detalhe(string url)
        {
            // The URL match is exact and case-sensitive; with no match, the action returns 404.
            var c = faProduto.GetItens().Where(p => p.Url.Equals(url)).FirstOrDefault();
            if (c == null)
                return HttpNotFound();

            // Keeps only images whose Ativo is true, so a null value counts as inactive, before
            // the item reaches the view.
            c.PortfolioImagem = c.PortfolioImagem.Where(p => p.Ativo == true).ToList();
            return View(c);

        }

        [ChildActionOnly]
        public ActionResult _Categorias()
        {
            return PartialView(faCategoria.GetByTipoCategoria("Produto"));
        }


    }
}
