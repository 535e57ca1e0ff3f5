/*
 * A shared xUnit fixture starts the site with bash start.sh from the project folder and waits
 * until "/" answers with success. It kills the process tree when the collection ends. The
 * collection definition makes every class tagged "Site" share one instance, so the site starts
 * once. Tests reach it through a non-redirecting HttpClient and read the mail files the server
 * writes under App_Data/mail/new.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Xunit;

namespace Tests
{
    // Sobe o site pelo start.sh, como no README, e o derruba ao fim
    public class Site : IDisposable
    {
        public string Raiz = AppContext.BaseDirectory;
        private Process processo;
        /// <summary>
        /// Redirects are disabled so tests can assert on Location headers.
        /// </summary>
        private HttpClient cliente = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }) { BaseAddress = new Uri("http://127.0.0.1:8080") };

        public Site()
        {
            // Walks up parent folders from the test output directory until it reaches the one that
            // holds Web.csproj.
            while (!File.Exists(Raiz + "/Web.csproj"))
                Raiz = Path.GetDirectoryName(Raiz.TrimEnd('/'));
            processo = Process.Start(new ProcessStartInfo("bash", "start.sh") { WorkingDirectory = Raiz });
            // Polls once a second, up to 300 times. Connection failures surface from .Result as
            // AggregateException and are ignored. If the site never answers, the constructor still
            // returns and the tests fail later.
            for (var i = 0; i < 300; i++, Thread.Sleep(1000))
            {
                try
                {
                    if (Responder("/").IsSuccessStatusCode)
                        return;
                }
                catch (AggregateException) { }
            }
        }

        public HttpResponseMessage Responder(string url)
        {
            return cliente.GetAsync(url).Result;
        }

        public string Pagina(string url)
        {
            return WebUtility.HtmlDecode(Responder(url).EnsureSuccessStatusCode().Content.ReadAsStringAsync().Result);
        }

        public HttpResponseMessage Enviar(string pagina, string acao, Dictionary<string, string> campos, string arquivo = null, string nomeArquivo = "anexo.txt")
        {
            var corpo = new MultipartFormDataContent();
            // Scrapes the anti-forgery token from the hidden input on the form page. TryAdd keeps
            // any entry the caller already set, including a null that later removes the token.
            campos.TryAdd("__RequestVerificationToken", Regex.Match(Pagina(pagina), "Token\" type=\"hidden\" value=\"([^\"]*)").Groups[1].Value);
            foreach (var campo in campos.Where(c => c.Value != null))
                corpo.Add(new StringContent(campo.Value), campo.Key);
            if (arquivo != null)
                corpo.Add(new StringContent(arquivo), "arquivo", nomeArquivo);
            return cliente.PostAsync(acao, corpo).Result;
        }

        // O e-mail gravado pelo servidor SMTP que contém a marca, com o corpo decodificado
        public string Email(string marca)
        {
            // Each mail file is split at the first blank line into headers and a base64 body. The
            // body is decoded as UTF-8 and appended to the headers, so "To:" lines and body text
            // are searched together. Returns null when no mail contains the mark.
            return Directory.GetFiles(Raiz + "/App_Data/mail/new")
                .Select(f => File.ReadAllText(f).Split("\n\n", 2))
                .Select(p => p[0] + Encoding.UTF8.GetString(Convert.FromBase64String(p[1])))
                .FirstOrDefault(e => e.Contains(marca));
        }

        public static void EmOrdem(string texto, params string[] partes)
        {
            // Each part is searched from where the previous one was found, so parts must appear in
            // the given order. For example, "a","b" in "b a b" finds a at index 2, then b at index
            // 4.
            var inicio = 0;
            foreach (var parte in partes)
                Assert.True((inicio = texto.IndexOf(parte, inicio)) >= 0, parte);
        }

        public void Dispose()
        {
            // Kill(true) also ends the child processes started by start.sh.
            processo.Kill(true);
        }
    }

    [CollectionDefinition("Site")]
    public class ColecaoSite : ICollectionFixture<Site> { }
}
