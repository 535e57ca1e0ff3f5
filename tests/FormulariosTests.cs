/*
 * Integration tests post each form on the site over HTTP, with captcha values and optional
 * attachments. They then check the redirect and the e-mail that the server wrote. A GUID mark is
 * put into the name field so that Site.Email finds only this test's message among the saved mails.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    [Collection("Site")]
    public class FormulariosTests
    {
        private Site site;
        /// <summary>
        /// xUnit creates a new class instance for each test, so each test gets its own mark.
        /// </summary>
        private string marca = Guid.NewGuid().ToString();

        public FormulariosTests(Site site)
        {
            this.site = site;
        }

        private Dictionary<string, string> Campos(string captcha, params string[] nomesEValores)
        {
            // Every form starts with a name that carries the mark, plus the given captcha value.
            // Tests pass "ok" where the submission should go through and "" where it should be
            // refused.
            var campos = new Dictionary<string, string> { ["nome"] = "Ana " + marca, ["g-recaptcha-response"] = captcha };
            for (var i = 0; i < nomesEValores.Length; i += 2)
                campos[nomesEValores[i]] = nomesEValores[i + 1];
            return campos;
        }

        private string Email(HttpResponseMessage resposta, string para, string assunto)
        {
            // A successful submission redirects to /contato/sucesso. The null-conditional turns a
            // response with no Location into a failed assert rather than an exception.
            Assert.Equal("/contato/sucesso", resposta.Headers.Location?.OriginalString);
            var email = site.Email(marca);
            Assert.Contains("To: " + para, email);
            Assert.Contains("Subject: Empresa Exemplo - " + assunto, email);
            return email;
        }

        private void AnexoBaixa(string email)
        {
            // Pulls the upload path of a .txt attachment out of the mail so it can be fetched back
            // through the test client. If there is no link, this yields an empty string and the
            // download check fails.
            var link = Regex.Match(email, "http://127.0.0.1:8080(/upload/CadastroCurriculo/[0-9a-f-]+\\.txt)").Groups[1].Value;
            Assert.Equal("anexo " + marca, site.Responder(link).Content.ReadAsStringAsync().Result);
        }

        private void AnexoExecutavelRecusado(string pagina, string acao)
        {
            // An .aspx attachment must bounce back to the form page and produce no mail.
            Assert.Equal(pagina, site.Enviar(pagina, acao, Campos("ok"), "x", "anexo.aspx").Headers.Location.OriginalString);
            Assert.Null(site.Email(marca));
        }

        [Fact]
        public void Contato_EnviaEmailParaEmailto()
        {
            var email = Email(site.Enviar("/contato", "/contato", Campos("ok", "email", "ana@x.test", "telefone", "5555", "mensagem", "Quero orçamento")), "contato@empresa.test", "Contato");
            Site.EmOrdem(email, "Nome: </b> Ana", "Email: </b> ana@x.test", "Telefone: </b> 5555", "Quero orçamento");
        }

        [Fact]
        public void Contato_CaptchaRecusadoOuSemTokenNaoEnviaEmail()
        {
            Assert.Equal("/contato", site.Enviar("/contato", "/contato", Campos("")).Headers.Location.OriginalString);
            // A null token makes TryAdd in Enviar keep the null entry, which is then skipped, so
            // no token is posted and the server answers 500.
            Assert.Equal(500, (int)site.Enviar("/contato", "/contato", Campos("ok", "__RequestVerificationToken", null)).StatusCode);
            Assert.Null(site.Email(marca));
        }

        [Fact]
        public void Denuncia_OmiteCamposVaziosEGuardaOAnexo()
        {
            AnexoExecutavelRecusado("/contato", "/Contato/Denuncia");
            // telefone is sent empty to check that the Denuncia mail leaves out empty fields.
            var email = Email(site.Enviar("/contato", "/Contato/Denuncia", Campos("ok", "funcao", "Analista", "telefone", "", "localidade", "Sul", "cargo", "Chefe"), "anexo " + marca), "denuncia@empresa.test", "Denuncia");
            Site.EmOrdem(email, "Nome: </b> Ana", "Função: </b> Analista", "Localidade: </b> Sul", "Cargo da pessoa denunciada/envolvida: </b> Chefe");
            Assert.DoesNotContain("Telefone:", email);
            AnexoBaixa(email);
        }

        [Fact]
        public void Compliance_EnviaTodosOsCamposParaEmailtodenuncia()
        {
            AnexoExecutavelRecusado("/Pagina/Compliance", "/Pagina/Compliance");
            var email = Email(site.Enviar("/Pagina/Compliance", "/Pagina/Compliance", Campos("ok", "funcao", "Gerente", "telefone", "")), "denuncia@empresa.test", "Denuncia");
            // The double space before <br/> shows that Compliance still writes an empty telefone.
            Site.EmOrdem(email, "Função: </b> Gerente", "Telefone: </b>  <br/>", "Localidade: </b>");
        }

        [Fact]
        public void Trabalhe_GuardaOCurriculoEEnviaOLink()
        {
            AnexoExecutavelRecusado("/Contato/Trabalhe", "/Contato/Trabalhe");
            // The captcha is null here, so no g-recaptcha-response field is sent, and the
            // submission is still expected to succeed.
            var email = Email(site.Enviar("/Contato/Trabalhe", "/Contato/Trabalhe", Campos(null, "email", "ana@x.test", "mensagem", "Tenho experiência"), "anexo " + marca), "contato@empresa.test", "Trabalhe Conosco");
            Site.EmOrdem(email, "E-mail: </b> ana@x.test", "Mensagem: </b><br> Tenho experiência");
            AnexoBaixa(email);
        }
    }
}
