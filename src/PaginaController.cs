/*
 * Serves the simple content pages and the compliance report form. Sobre lists clients in random
 * order. The Compliance post repeats the contact controller's report flow: a reCAPTCHA check
 * through its own ValidateRecaptcha, an optional first-file upload under
 * ~/upload/CadastroCurriculo/ with a GUID name, then an HTML e-mail to the emailtodenuncia setting
 * and a redirect to contato.sucesso.
 */
using Framework.Factories.Vendas;
using System.Linq;
using System.Web.Mvc;
using System.Text;
using Framework.Tools;
using Web.Tools;
using System.Configuration;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json.Linq;

namespace Web.Controllers
{
    public class PaginaController : Controller
    {
        private ClienteFactory faCliente = new ClienteFactory();

        public ActionResult Sobre()
        {
            // Ordering by a fresh GUID for each element shuffles the clients, so the order changes
            // on every request.
            return View(faCliente.GetItens().OrderBy(a => System.Guid.NewGuid()));
        }
        public ActionResult Compliance()
        {
            return View();
        }
        public ActionResult Erro404()
        {
            return View();
        }
        public ActionResult Orcamento()
        {
            return View();
        }

        /// <summary>
        /// Unlike the contact controller's Denuncia, every field line is printed even when empty,
        /// and the attachment appears as plain text rather than a link.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Compliance(string nome, string funcao,
         string email,
         string telefone,
         string localidade,
         string comentario,
         string nome_envolvido,
         string cargo,
         FormCollection form)
        {
            // A failed check redirects to the contato route, not back to the Compliance page.
            bool captcha = await ValidateRecaptcha(form["g-recaptcha-response"], ConfigurationManager.AppSettings["secretKey"].ToString());

            if (!captcha)
                return RedirectToRoute("contato");

            var files = Request.Files;
            var anexo = "";

            if (files.Count > 0)
            {

                // Both directory levels are created when absent, before the file is inspected, so
                // they exist even if the upload is then rejected.
                if (!System.IO.Directory.Exists(Server.MapPath("~/upload/")))
                    System.IO.Directory.CreateDirectory(Server.MapPath("~/upload/"));
                if (!System.IO.Directory.Exists(Server.MapPath("~/upload/CadastroCurriculo/")))
                    System.IO.Directory.CreateDirectory(Server.MapPath("~/upload/CadastroCurriculo/"));

                System.Guid number = System.Guid.NewGuid();

                // Only the first file is handled; a zero-length part leaves anexo empty.
                var hpf = Request.Files[0];
                if (hpf.ContentLength > 0)
                {
                    string path = Server.MapPath("~/upload/CadastroCurriculo/");
                    bool exists = System.IO.Directory.Exists(path);
                    if (!exists) System.IO.Directory.CreateDirectory(path);
                    string Extension = System.IO.Path.GetExtension(hpf.FileName);
                    // A rejected extension returns to the Compliance GET action without sending
                    // any e-mail.
                    if (!Utils.ExtensaoPermitida(Extension)) return RedirectToAction("Compliance");

                    if (System.IO.File.Exists(path + number + Extension)) System.IO.File.Delete(path + number + Extension);

                    hpf.SaveAs(path + number + Extension);

                    // The link is Utils.Site plus the saved file's relative path, for example
                    // .../upload/CadastroCurriculo/<guid>.pdf.
                    anexo = Utils.Site + "/upload/CadastroCurriculo/" + number + Extension;
                }

            }

            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("<b>Central de Denuncia</b> <br/> <br/>");
            sb.AppendFormat("<b>Nome: </b> {0} <br/>", nome);
            sb.AppendFormat("<b>Função: </b> {0} <br/>", funcao);
            sb.AppendFormat("<b>Email: </b> {0} <br/>", email);
            sb.AppendFormat("<b>Telefone: </b> {0} <br/><br>", telefone);
            sb.AppendFormat("<b>Localidade: </b> {0} <br/><br>", localidade);
            sb.AppendFormat("<b>Comentário: </b><br> {0} <br/><br>", comentario);
            sb.AppendFormat("<b>Nome Completo da pessoa denunciada/envolvida: </b> {0} <br/><br>", nome_envolvido);
            sb.AppendFormat("<b>Cargo da pessoa denunciada/envolvida: </b> {0} <br/><br>", cargo);
            // This line is empty when no non-empty file was saved.
            sb.AppendFormat("<b>Link Anexo: </b> {0} <br/><br>", anexo);

            sb.AppendFormat("<br><b>NÃO RESPONDER ESSE E-MAIL - Data Envio: </b> {0} <br/><br/>", Helpers.HorarioBrasilia().ToString("dd/MM/yyyy 'às' HH:mm:ss"));

            // The subject ends in " - Denuncia", matching the contact controller's report mail.
            await Assistant.SendEmail(sb.ToString(), ConfigurationManager.AppSettings["Cliente"].ToString() + " - Denuncia", ConfigurationManager.AppSettings["emailtodenuncia"].ToString());

            return RedirectToRoute("contato.sucesso");

        }

        /// <summary>
        /// Performs the same check as the contact controller: it POSTs an empty body to the
        /// recaptchaUrl setting with the secret and token in the query string, and returns true
        /// only when the reply's success field is true. Exceptions are not caught here.
        /// </summary>
        public async Task<bool> ValidateRecaptcha(string encodedResponse, string secretKey)
        {

            string url = ConfigurationManager.AppSettings["recaptchaUrl"] + "?secret=" + secretKey + "&response=" + encodedResponse;

            using (var httpClient = new System.Net.Http.HttpClient())
            {
                using (var httpResponse = await httpClient.PostAsync(url, null))
                {
                    string json = await httpResponse.Content.ReadAsStringAsync();

                    JObject results = JObject.Parse(json);

                    if (!(bool)results["success"])
                    {
                        return false;
                    }
                }
            }
            return true;
        }
    }
}
