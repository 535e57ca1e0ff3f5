/*
 * Holds the category list that the product page view renders.
 */
using Framework.Entidades;
using System.Collections.Generic;

namespace Web.Models
{
    public class ProdutoModel
    {
        public IEnumerable<Categoria> Categorias { get; set; }
    }
}
