/*
 * Carries the lists the home page view renders: banners, portfolio products, categories and blog
 * posts shown as news.
 */
using Framework.Entidades;
using System.Collections.Generic;

namespace Web.Models
{
    public class HomeModel
    {
        public IEnumerable<Banner> Banners { get; set; }
        public IEnumerable<Portfolio> Produtos { get; set; }
        public IEnumerable<Categoria> Categorias { get; set; }
        public IEnumerable<Blog> Noticias { get; set; }
    }
}
