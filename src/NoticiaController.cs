/*
 * Serves the news list and the article pages from BlogFactory data, passing the "Noticia"
 * categories to the view for navigation.
 */
using Framework.Factories.Comunicacao;
using Framework.Factories.Propriedades;
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;

namespace Web.Controllers
{
    public class NoticiaController : Controller
    {

        private BlogFactory faNoticia = new BlogFactory();
        private CategoriaFactory faCategoria = new CategoriaFactory();



        public ActionResult Index(string categoria)
        {

            ViewBag.Categorias = faCategoria.GetByTipoCategoria("Noticia");

            // A non-blank categoria keeps only posts whose category Url equals it exactly
            // (case-sensitive); either way, the list is newest first.
            if (!string.IsNullOrWhiteSpace(categoria))
            {
                return View(faNoticia.GetItens().Where(c => c.Categoria.Url.Equals(categoria)).OrderByDescending(d => d.Data));
            }
            else
                return View(faNoticia.GetItens().OrderByDescending(d => d.Data));

        }


        public ActionResult Detalhe(string data, string url)
        {
            // The date segment must match Data in two-digit day, two-digit month and four-digit
            // year form separated by hyphens; because && short-circuits, Data.Value is read only
            // for posts whose Url already matched.
            var model = faNoticia.GetItens().FirstOrDefault(n => n.Url.Equals(url) && n.Data.Value.ToString("dd-MM-yyyy").Equals(data));
            if (model == null)
                return HttpNotFound();

            // The sidebar shows up to four newest posts from the same category, excluding the
            // current one; an Excluido of null counts as not excluded.
            ViewBag.UltimasNoticias = faNoticia.GetItens().Where(n => n.Categoria.Url == model.Categoria.Url && n.Blog_ID != model.Blog_ID && n.Excluido != true ).OrderByDescending(x => x.Data).Take(4);

            return View(model);
        }

    }

}
