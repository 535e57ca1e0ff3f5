/*
 * Integration tests fetch rendered pages and check their content and order against fixed sample
 * records (banners, products, news, services and clients) that the site data must hold.
 * Site.Pagina HTML-decodes each page, so accented text is matched literally.
 */
using Xunit;

namespace Tests
{
    [Collection("Site")]
    public class PaginasTests
    {
        private Site site;

        public PaginasTests(Site site)
        {
            this.site = site;
        }

        private static int Noticias(string pagina)
        {
            // Counts news entries by splitting on the class attribute: n occurrences give n+1
            // pieces.
            return pagina.Split("class=\"noticia\"").Length - 1;
        }

        [Fact]
        public void Home_MostraBannersDeHojeProdutosCategoriasETresUltimasNoticias()
        {
            var pagina = site.Pagina("/");
            Assert.Contains("Soluções sob medida", pagina);
            // This banner is expected to fall outside today's date range, so it must not be shown.
            Assert.DoesNotContain("Promoção de inverno", pagina);
            Site.EmOrdem(pagina, "/Produto/Detalhe?url=bomba-br-10\"", "Compressor CX-200", "Linha Residencial");
            // The newest news item comes first, and the home page shows exactly three.
            Site.EmOrdem(pagina, "/Noticia/Detalhe?data=10-03-2026&url=feira-de-tecnologia\"", "Mercado cresce", "Palestra sobre");
            Assert.Equal(3, Noticias(pagina));
        }

        [Fact]
        public void Produto_MostraAsCategoriasDeProduto()
        {
            var pagina = site.Pagina("/Produto");
            Site.EmOrdem(pagina, "Linha Industrial", "Linha Residencial");
            Assert.DoesNotContain("Eventos", pagina);
        }

        [Fact]
        public void ProdutoDetalhe_MostraSoImagensAtivasEAsCategorias()
        {
            var pagina = site.Pagina("/Produto/Detalhe?url=compressor-cx-200");
            Site.EmOrdem(pagina, "<h1>Compressor CX-200", "cx200-frente.jpg", "Linha Industrial");
            Assert.DoesNotContain("cx200-antiga.jpg", pagina);
            // An unknown product url answers 404 rather than a redirect.
            Assert.Equal(404, (int)site.Responder("/Produto/Detalhe?url=nenhum").StatusCode);
        }

        [Fact]
        public void Noticia_ListaDaMaisNovaParaAMaisVelhaEFiltraPelaCategoria()
        {
            // The category filter link comes first, then the news items from newest to oldest.
            Site.EmOrdem(site.Pagina("/Noticia"), "href=\"?categoria=mercado\"", "Feira de tecnologia", "Mercado cresce", "Palestra sobre", "Dia da família");
            var mercado = site.Pagina("/Noticia?categoria=mercado");
            Assert.Equal(1, Noticias(mercado));
            Assert.Contains("Mercado cresce", mercado);
        }

        [Fact]
        public void NoticiaDetalhe_MostraAsQuatroUltimasDaCategoriaSemElaESemExcluidas()
        {
            var pagina = site.Pagina("/Noticia/Detalhe?data=10-03-2026&url=feira-de-tecnologia");
            Site.EmOrdem(pagina, "<h1>Feira de tecnologia", "url=palestra-inovacao", "url=workshop-seguranca", "url=encontro-parceiros", "url=visita-tecnica");
            // Four related items are listed; the current post and the deleted one are excluded.
            Assert.Equal(4, Noticias(pagina));
            Assert.DoesNotContain("url=feira-de-tecnologia", pagina);
            Assert.DoesNotContain("url=evento-cancelado", pagina);
            // The same url with a different date is not found, so the date in the query must match
            // the post's date.
            Assert.Equal(404, (int)site.Responder("/Noticia/Detalhe?data=10-03-2025&url=feira-de-tecnologia").StatusCode);
        }

        [Fact]
        public void Servicos_AparecemEmTodaPaginaPeloExtra1()
        {
            // Service names are expected to appear before the page heading.
            Site.EmOrdem(site.Pagina("/Pagina/Orcamento"), "Instalação", "Manutenção", "Consultoria", "<h1>Orçamento");
        }

        [Fact]
        public void Sobre_MostraOsClientes()
        {
            var pagina = site.Pagina("/Pagina/Sobre");
            Assert.All(new[] { "Alfa Metalúrgica", "Beta Alimentos", "Gama Energia" }, c => Assert.Contains(c, pagina));
        }

        [Theory]
        [InlineData("/Pagina/Compliance", "<h1>Compliance")]
        [InlineData("/Pagina/Erro404", "<h1>Página não encontrada")]
        [InlineData("/contato/sucesso", "<h1>Mensagem enviada")]
        public void PaginasSimples_Abrem(string url, string titulo)
        {
            Assert.Contains(titulo, site.Pagina(url));
        }

        [Fact]
        public void EnderecoDesconhecido_VaiParaErro404()
        {
            // StartsWith allows the redirect to carry a query string after the error path.
            Assert.StartsWith("/Pagina/Erro404", site.Responder("/naoexiste/abc").Headers.Location.OriginalString);
        }
    }
}
