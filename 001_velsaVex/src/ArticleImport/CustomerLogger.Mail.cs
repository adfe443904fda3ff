using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Mail;
using velsaVex.DAL;
using velsaVex.Models;

namespace ArticleImport
{
    public partial class CustomerLogger
    {
        /// <summary>
        /// Sends a mail with the SMTP settings saved by the mail settings page (key SMTP_SETTINGS), or with the
        /// system.net/mailSettings of the configuration when none are saved or they ask for the default mail.
        /// toHelpDesk also sends it to the help desk address (appSetting HelpDeskMail); copyToSender adds the sender as Bcc.
        /// settings, when given (the mail settings page's test mail), are used in place of the saved ones.
        /// </summary>
        public static bool SendMail(string body, string subject, string to, bool isHtml, bool toHelpDesk, bool copyToSender, List<string> cc, List<string> attachments, ImpostazioniMail settings = null)
        {
            if (settings == null)
            using (var db = new IQuoteContext(false, 300, null, null))
            {
                var saved = db.PreferenzeUtenti.FirstOrDefault(p => p.Chiave == "SMTP_SETTINGS");
                if (saved != null && !string.IsNullOrEmpty(saved.Valore))
                    settings = ImpostazioniMail.DeserializeData(saved.Valore);
            }

            using (var message = new MailMessage())
            using (var client = new SmtpClient())
            {
                if (settings != null && !settings.UseDefaultMail)
                {
                    client.Host = settings.SMTP;
                    if (settings.Port.HasValue && settings.Port.Value > 0) client.Port = settings.Port.Value;
                    client.EnableSsl = settings.UseSSL;
                    client.UseDefaultCredentials = settings.UseCredenzialiDiDefault;
                    if (!settings.UseCredenzialiDiDefault && !string.IsNullOrEmpty(settings.Utente))
                        client.Credentials = new NetworkCredential(settings.Utente, settings.Password);
                    if (!string.IsNullOrEmpty(settings.CustomMail)) message.From = new MailAddress(settings.CustomMail);
                }
                if (message.From == null && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["MailFrom"]))
                    message.From = new MailAddress(ConfigurationManager.AppSettings["MailFrom"]);

                foreach (var address in (to ?? "").Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries))
                    message.To.Add(address.Trim());
                if (toHelpDesk && !string.IsNullOrEmpty(ConfigurationManager.AppSettings["HelpDeskMail"]))
                    message.To.Add(ConfigurationManager.AppSettings["HelpDeskMail"]);
                if (cc != null)
                    foreach (var address in cc.Where(a => !string.IsNullOrWhiteSpace(a))) message.CC.Add(address.Trim());
                if (copyToSender && message.From != null) message.Bcc.Add(message.From);
                if (attachments != null)
                    foreach (var path in attachments) message.Attachments.Add(new Attachment(path));

                if (message.To.Count == 0) return false;

                message.Subject = subject;
                message.Body = body;
                message.IsBodyHtml = isHtml;
                client.Send(message);
                return true;
            }
        }

        /// <summary>Sends a notice to the help desk.</summary>
        public void SendNotification(string body)
        {
            if (!SendMail(body, "Notification", "", false, true, false, null, null))
                throw new InvalidOperationException("No help desk address (appSetting HelpDeskMail).");
        }
    }
}
