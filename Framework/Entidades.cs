/*
 * Plain data classes mirror the shape of a JSON file, and Dados.Ler deserializes the whole file
 * into one Dados object whose lists feed the factories. Each call reads and parses the file again,
 * so callers share no state, and edits to the file show up on the next read. Blog refers to its
 * category by Categoria_ID, and the Categoria object is attached later by a factory unless the
 * JSON nests it.
 */
using System;
using System.Collections.Generic;

namespace Framework.Entidades
{
    public class Banner
    {
        public string Titulo { get; set; }
        public DateTime DataInicio { get; set; }
        public DateTime DataFim { get; set; }
    }

    public class Categoria
    {
        public int Categoria_ID { get; set; }
        public string Nome { get; set; }
        public string Url { get; set; }
        public string TipoCategoria { get; set; }
    }

    public class Blog
    {
        public int Blog_ID { get; set; }
        public string Titulo { get; set; }
        public string Texto { get; set; }
        public string Url { get; set; }
        /// <summary>
        /// Data and Excluido are nullable, so a blog entry that lacks them in the JSON still
        /// deserializes.
        /// </summary>
        public DateTime? Data { get; set; }
        public bool? Excluido { get; set; }
        public int Categoria_ID { get; set; }
        public Categoria Categoria { get; set; }
    }

    public class Portfolio
    {
        public string Nome { get; set; }
        public string Url { get; set; }
        public int Ordem { get; set; }
        public List<PortfolioImagem> PortfolioImagem { get; set; }
    }

    public class PortfolioImagem
    {
        public string Imagem { get; set; }
        public bool? Ativo { get; set; }
    }

    public class Servico
    {
        public string Nome { get; set; }
        public string Extra1 { get; set; }
    }

    public class Cliente
    {
        public string Nome { get; set; }
    }

    public class Dados
    {
        public List<Banner> Banners { get; set; }
        public List<Categoria> Categorias { get; set; }
        public List<Blog> Blogs { get; set; }
        public List<Portfolio> Portfolios { get; set; }
        public List<Servico> Servicos { get; set; }
        public List<Cliente> Clientes { get; set; }

        public static Dados Ler()
        {
            // The "~/" path is resolved by the ASP.NET hosting environment into a disk path, so
            // this depends on running inside the hosted web application.
            var arquivo = System.Web.Hosting.HostingEnvironment.MapPath("~/App_Data/dados.json");
            // Newtonsoft leaves properties that are absent from the JSON null, so every list the
            // factories read must be present in the file.
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Dados>(System.IO.File.ReadAllText(arquivo));
        }
    }
}
