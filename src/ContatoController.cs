/*
 * Handles the public contact, report (Denuncia) and job-application (Trabalhe) forms. GET actions
 * only render views, and each POST turns the form fields into an HTML e-mail body, hands it to
 * Assistant.SendEmail and then redirects to the "contato.sucesso" route. The Index and Denuncia
 * posts first pass the reCAPTCHA token to ValidateRecaptcha and return to the "contato" route when
 * it reports failure. Denuncia and Trabalhe save only the first uploaded file, under
 * ~/upload/CadastroCurriculo/ with a fresh GUID name. That file's public link goes into the
 * e-mail, so the file is written before the body is built.
 */
using Framework.Factories.CMS;
using Framework.Factories.Comunicacao;
using Framework.Tools;
using System;
using System.Configuration;
using System.Text;
using System.Web;
using System.Web.Mvc;
using Web.Tools;
using System.IO;
using Web.Models;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace Web.Controllers
{
    public class ContatoController : Controller
    {
        // GET: Contato
        public ActionResult Index()
        {


            return View();
        }
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Index(string nome, string email, string telefone, string mensagem, FormCollection form)
        {
            // Reads the token the reCAPTCHA widget posts as g-recaptcha-response and the secret
            // from the secretKey app setting; calling ToString on a missing setting throws, so the
            // setting must exist.
            bool captcha = await ValidateRecaptcha(form["g-recaptcha-response"], ConfigurationManager.AppSettings["secretKey"].ToString());

            if (!captcha)
                return RedirectToRoute("contato");

            // A null parameter formats as empty text in AppendFormat, so a missing field still
            // prints its label with no value.
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("<b>Contato</b> <br/> <br/>");
            sb.AppendFormat("<b>Nome: </b> {0} <br/>", nome);
            sb.AppendFormat("<b>Email: </b> {0} <br/>", email);
            sb.AppendFormat("<b>Telefone: </b> {0} <br/><br>", telefone);
            sb.AppendFormat("<b>Mensagem: </b><br> {0}", mensagem);

            // Footer stamp from Helpers.HorarioBrasilia(), formatted as two-digit day and month, a
            // four-digit year, the literal 'às' and 24-hour time with seconds.
            sb.AppendFormat("<br><b>NÃO RESPONDER ESSE E-MAIL - Data Envio: </b> {0} <br/><br/>", Helpers.HorarioBrasilia().ToString("dd/MM/yyyy 'às' HH:mm:ss"));

            // The subject is the Cliente setting plus " - Contato", and the last argument comes
            // from the emailto setting; the send is awaited, so the redirect follows only after it
            // completes and any exception it throws leaves the action.
            await Assistant.SendEmail(sb.ToString(), ConfigurationManager.AppSettings["Cliente"].ToString() + " - Contato", ConfigurationManager.AppSettings["emailto"].ToString());

            return RedirectToRoute("contato.sucesso");

        }


        /// <summary>
        /// Report form post with the same captcha gate as Index: identity fields are optional, the
        /// report fields are always printed, and an optional attachment becomes a download link.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Denuncia(string nome, string funcao,
          string email,
          string telefone, 
          string localidade,
          string comentario,
          string nome_envolvido,
          string cargo, 
          FormCollection form)
        {
            bool captcha = await ValidateRecaptcha(form["g-recaptcha-response"], ConfigurationManager.AppSettings["secretKey"].ToString());

            if (!captcha)
                return RedirectToRoute("contato");

            // Only Request.Files[0] is processed; any further files in the request are ignored.
            var files = Request.Files;
            var anexo = "";

            if (files.Count > 0)
            {

                // Both directory levels are ensured before the upload is inspected, so they get
                // created even when the file then proves empty or is rejected.
                if (!Directory.Exists(Server.MapPath("~/upload/")))
                    Directory.CreateDirectory(Server.MapPath("~/upload/"));
                if (!Directory.Exists(Server.MapPath("~/upload/CadastroCurriculo/")))
                    Directory.CreateDirectory(Server.MapPath("~/upload/CadastroCurriculo/"));

                // A new GUID per request names the stored file instead of the client's file name;
                // for example, an upload named report.pdf is stored as <guid>.pdf.
                Guid number = Guid.NewGuid();

                var hpf = Request.Files[0];
                // A zero-length file part skips saving and leaves anexo empty, which later
                // suppresses the link line.
                if (hpf.ContentLength > 0)
                {
                    string path = Server.MapPath("~/upload/CadastroCurriculo/");
                    bool exists = System.IO.Directory.Exists(path);
                    if (!exists) Directory.CreateDirectory(path);
                    // GetExtension keeps the leading dot and returns an empty string when the name
                    // has none; if Utils.ExtensaoPermitida rejects it, the user is sent back to
                    // the contato route and no e-mail is sent.
                    string Extension = Path.GetExtension(hpf.FileName);
                    if (!Utils.ExtensaoPermitida(Extension)) return RedirectToRoute("contato");

                    // Removes any file already at the target path so that SaveAs writes a fresh
                    // copy.
                    if (System.IO.File.Exists(path + number + Extension)) System.IO.File.Delete(path + number + Extension);

                    hpf.SaveAs(path + number + Extension);

                    // The public link is Utils.Site followed by the same relative path the file
                    // was saved under.
                    anexo = Utils.Site + "/upload/CadastroCurriculo/" + number + Extension;
                }

            }

            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("<b>Central de Denuncia</b> <br/> <br/>");
            // Example: a report with only localidade, comentario, nome_envolvido and cargo filled
            // yields just those four field lines, with no Nome, Função, Email or Telefone lines.
            if (!string.IsNullOrEmpty(nome))
            {
                sb.AppendFormat("<b>Nome: </b> {0} <br/>", nome);
            }
            if (!string.IsNullOrEmpty(funcao))
            {
                sb.AppendFormat("<b>Função: </b> {0} <br/>", funcao);
            }
            if (!string.IsNullOrEmpty(email))
            {
                sb.AppendFormat("<b>Email: </b> {0} <br/>", email);
            }
            if (!string.IsNullOrEmpty(telefone))
            {
                sb.AppendFormat("<b>Telefone: </b> {0} <br/><br>", telefone);
            }
            sb.AppendFormat("<b>Localidade: </b> {0} <br/><br>", localidade);
            sb.AppendFormat("<b>Comentário: </b><br> {0} <br/><br>", comentario);
            sb.AppendFormat("<b>Nome Completo da pessoa denunciada/envolvida: </b> {0} <br/><br>", nome_envolvido);
            sb.AppendFormat("<b>Cargo da pessoa denunciada/envolvida: </b> {0} <br/><br>", cargo);

            // The link line appears only when a non-empty, accepted file was saved.
            if (!string.IsNullOrEmpty(anexo))
            {
                sb.AppendFormat("<b>Link Anexo: </b> <a href='{0}'>Baixar</a> <br/><br>", anexo);
            }

            sb.AppendFormat("<br><b>NÃO RESPONDER ESSE E-MAIL - Data Envio: </b> {0} <br/><br/>", Helpers.HorarioBrasilia().ToString("dd/MM/yyyy 'às' HH:mm:ss"));

            // The subject ends in " - Denuncia", and the recipient comes from the emailtodenuncia
            // setting rather than emailto.
            await Assistant.SendEmail(sb.ToString(), ConfigurationManager.AppSettings["Cliente"].ToString() + " - Denuncia", ConfigurationManager.AppSettings["emailtodenuncia"].ToString());

            return RedirectToRoute("contato.sucesso");

        }

        /// <summary>
        /// Checks a reCAPTCHA token by POSTing an empty body to the recaptchaUrl setting with the
        /// secret and token in the query string, then reads the boolean success field of the JSON
        /// reply. Nothing here catches network or parse exceptions, so they propagate to the
        /// calling action.
        /// </summary>
        public async Task<bool> ValidateRecaptcha(string encodedResponse, string secretKey)
        {

            string url = ConfigurationManager.AppSettings["recaptchaUrl"] + "?secret=" + secretKey + "&response=" + encodedResponse;

            // A new HttpClient is created and disposed on every call.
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

        //Curriculo = Trabalhe
        public ActionResult Trabalhe()
        {
            
            return View();
        }

        /// <summary>
        /// Job-application post: unlike Index and Denuncia, it takes no FormCollection and runs no
        /// reCAPTCHA check. It stores the optional résumé file the same way and mails the details
        /// to the emailto setting.
        /// </summary>
        [HttpPost]
        [ValidateAntiForgeryToken]
        public async Task<ActionResult> Trabalhe(string nome, string email, string telefone, string mensagem)
        {
            var files = Request.Files;
            var curriculo = "";

            if (files.Count > 0)
            {

                if (!Directory.Exists(Server.MapPath("~/upload/")))
                    Directory.CreateDirectory(Server.MapPath("~/upload/"));
                if (!Directory.Exists(Server.MapPath("~/upload/CadastroCurriculo/")))
                    Directory.CreateDirectory(Server.MapPath("~/upload/CadastroCurriculo/"));

                Guid number = Guid.NewGuid();

                var hpf = Request.Files[0];
                if (hpf.ContentLength > 0)
                {
                    string path = Server.MapPath("~/upload/CadastroCurriculo/");
                    bool exists = System.IO.Directory.Exists(path);
                    if (!exists) Directory.CreateDirectory(path);
                    string Extension = Path.GetExtension(hpf.FileName);
                    // A rejected extension redirects to the Trabalhe GET action, and nothing is
                    // mailed.
                    if (!Utils.ExtensaoPermitida(Extension)) return RedirectToAction("Trabalhe");

                    if (System.IO.File.Exists(path + number + Extension)) System.IO.File.Delete(path + number + Extension);

                    hpf.SaveAs(path + number + Extension);

                    curriculo = Utils.Site + "/upload/CadastroCurriculo/" + number + Extension;
                }

            }

            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("<b>Curriculo</b> <br/> <br/>");
            sb.AppendFormat("<b>Nome: </b> {0} <br/>", nome);
            sb.AppendFormat("<b>E-mail: </b> {0} <br/>", email);
            sb.AppendFormat("<b>Telefone: </b> {0} <br/>", telefone);
            sb.AppendFormat("<b>Mensagem: </b><br> {0} <br/><br>", mensagem);
            // This line is printed even when no file was saved, in which case its value is empty.
            sb.AppendFormat("<b>Link Currículo: </b> {0} <br/><br>", curriculo);




            sb.AppendFormat("<br><b>NÃO RESPONDER ESSE E-MAIL - Data Envio: </b> {0} <br/><br/>", Helpers.HorarioBrasilia().ToString("dd/MM/yyyy 'às' HH:mm:ss"));

            // The subject ends in " - Trabalhe Conosco" and uses the same emailto recipient as the
            // Index form.
            await Assistant.SendEmail(sb.ToString(), ConfigurationManager.AppSettings["Cliente"].ToString() + " - Trabalhe Conosco", ConfigurationManager.AppSettings["emailto"].ToString());

            return RedirectToRoute("contato.sucesso");

        }

        public ActionResult Sucesso()
        {
            return View();
        }

    }
}
