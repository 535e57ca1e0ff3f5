using System;
using System.Net.Mail;
using System.Threading.Tasks;

namespace Framework.Tools
{
    public static class Helpers
    {
        // Brasília: UTC-3 o ano todo desde 2019
        public static DateTime HorarioBrasilia()
        {
            return DateTime.UtcNow.AddHours(-3);
        }
    }

    public static class Assistant
    {
        // remetente, servidor e porta vêm de system.net/mailSettings do Web.config
        public static async Task SendEmail(string body, string subject, string to)
        {
            using (var mensagem = new MailMessage { Subject = subject, Body = body, IsBodyHtml = true })
            using (var smtp = new SmtpClient())
            {
                mensagem.To.Add(to);
                await smtp.SendMailAsync(mensagem);
            }
        }
    }
}
