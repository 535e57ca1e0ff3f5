/*
 * Thin factories each read the JSON data afresh through Dados.Ler and return one list, filtered or
 * enriched where needed. Nothing is cached, so every call pays for a file read and a parse.
 * Banners are filtered to today's Brasília date, categories are filtered by type, and blogs get
 * their Categoria objects attached.
 */
using Framework.Entidades;
using Framework.Tools;
using System.Collections.Generic;
using System.Linq;

namespace Framework.Factories.CMS
{
    public class BannerFactory
    {
        public List<Banner> GetItensToday()
        {
            // Date drops the time of day, so at 14:00 in Brasília a banner whose DataFim is today
            // at 00:00 still matches, because today also compares as 00:00.
            var hoje = Helpers.HorarioBrasilia().Date;
            return Dados.Ler().Banners.Where(b => b.DataInicio <= hoje && b.DataFim >= hoje).ToList();
        }
    }
}

namespace Framework.Factories.Propriedades
{
    public class CategoriaFactory
    {
        public List<Categoria> GetByTipoCategoria(string tipo)
        {
            // The == comparison on strings is ordinal and case-sensitive, so tipo must match the
            // JSON text exactly.
            return Dados.Ler().Categorias.Where(c => c.TipoCategoria == tipo).ToList();
        }
    }
}

namespace Framework.Factories.Comunicacao
{
    public class BlogFactory
    {
        public List<Blog> GetItens()
        {
            var dados = Dados.Ler();
            // First throws if no category has the blog's Categoria_ID, so every blog must point at
            // an existing category.
            dados.Blogs.ForEach(b => b.Categoria = dados.Categorias.First(c => c.Categoria_ID == b.Categoria_ID));
            return dados.Blogs;
        }
    }

    public class ServicoFactory
    {
        public List<Servico> GetItens()
        {
            return Dados.Ler().Servicos;
        }
    }
}

namespace Framework.Factories.Catalogo
{
    public class PortfolioFactory
    {
        public List<Portfolio> GetItens()
        {
            return Dados.Ler().Portfolios;
        }
    }
}

namespace Framework.Factories.Vendas
{
    public class ClienteFactory
    {
        public List<Cliente> GetItens()
        {
            return Dados.Ler().Clientes;
        }
    }
}
