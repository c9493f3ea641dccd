using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Net.Configuration;
using System.Net.Mail;
using System.Net.Mime;
using System.Runtime.InteropServices;
using System.Text;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.SystemFacade.Common
{
    /// <summary>
    /// Класс, отправки электронной почты.
    /// </summary>
    [ComVisible(false)]
    public static class EmailSender
    {
        /// <summary>
        /// Отправка сообщения по почте.
        /// </summary>
        /// <param name="from">Отправитель.</param>
        /// <param name="to">Получатели.</param>
        /// <param name="subject">Тема письма.</param>
        /// <param name="body">Тело письма.</param>
        [ComVisible(false)]
        public static void SendMessage(
            string from, IEnumerable<string> to, string subject, string body)
        {
            // Same as the full overload with no BCC and no attachments.
            SendMessage(from, to, string.Empty, subject, body, null);
        }

        /// <summary>
        /// Отправка сообщения по почте.
        /// </summary>
        /// <param name="from">Отправитель.</param>
        /// <param name="to">Получатель.</param>
        /// <param name="subject">Тема письма.</param>
        /// <param name="body">Тело письма.</param>
        [ComVisible(false)]
        public static void SendMessage(
            string from, string to, string subject, string body)
        {
            SendMessage(from, to, string.Empty, subject, body, null);
        }

        /// <summary>
        /// Отправка сообщения по почте.
        /// </summary>
        /// <param name="from">Отправитель.</param>
        /// <param name="to">Получатель.</param>
        /// <param name="bcc">Блинд копия.</param>
        /// <param name="subject">Тема письма.</param>
        /// <param name="body">Тело письма.</param>
        /// <param name="files">Полные имена отсылаемых файлов.</param>
        [ComVisible(false)]
        public static void SendMessage(
            string from,
            string to,
            string bcc,
            string subject,
            string body,
            IList<string> files)
        {
            // The array is an ICollection, so one address passes the check on "to" in the main
            // overload.
            SendMessage(from, new[] { to }, bcc, subject, body, files);
        }


        /// <summary>
        /// Отправка сообщения по почте.
        /// </summary>
        /// <param name="from">Отправитель.</param>
        /// <param name="to">Получатели.</param>
        /// <param name="bcc">Блинд копия.</param>
        /// <param name="subject">Тема письма.</param>
        /// <param name="body">Тело письма.</param>
        /// <param name="files">Полные имена отсылаемых файлов.</param>
        [ComVisible(false)]
        public static void SendMessage(
            string from,
            IEnumerable<string> to,
            string bcc,
            string subject,
            string body,
            IList<string> files)
        {
            Guard.ArgumentNotEmpty(from, "from");
            // A lazy sequence such as a LINQ query is not an ICollection. It reaches the guard as
            // null.
            Guard.ArgumentNotEmpty(to as System.Collections.ICollection, "to");
            Guard.ArgumentNotEmpty(subject, "subject");
            Guard.ArgumentNotEmpty(body, "body");

            // The attachments hold their files open: they, the message and the client are
            // released once the mail is sent, or the send throws. Mono's MailMessage does not
            // dispose its attachments itself.
            using (var mailMessage = new MailMessage())
            using (mailMessage.Attachments)
            {
                mailMessage.From = new MailAddress(from);

                foreach (var address in to)
                {
                    // Null or empty entries are skipped. A malformed address makes MailAddress throw
                    // FormatException before anything is sent.
                    if (!string.IsNullOrEmpty(address))
                        mailMessage.To.Add(new MailAddress(address));
                }

                // Only one BCC address is taken, and an empty string means none.
                if (!string.IsNullOrEmpty(bcc))
                {
                    mailMessage.Bcc.Add(new MailAddress(bcc));
                }

                mailMessage.Subject = subject;
                mailMessage.Body = body;
                mailMessage.Priority = MailPriority.Normal;
                mailMessage.BodyEncoding = Encoding.UTF8;
                // The body goes out as HTML in UTF-8, so plain text with '<' or '&' must be escaped by
                // the caller.
                mailMessage.IsBodyHtml = true;

                if (files != null && files.Count > 0)
                {
                    foreach (var file in files)
                    {
                        var cType = new ContentType();
                        cType.MediaType = MediaTypeNames.Application.Octet;
                        // The full path given is also used as the attachment name. A missing file
                        // makes the Attachment constructor throw, and then nothing is sent.
                        cType.Name = file;
                        mailMessage.Attachments.Add(new Attachment(file, cType));
                    }
                }

                // The parameterless SmtpClient reads host, port and credentials from the
                // system.net/mailSettings section of the configuration file.
                using (var mailSender = new SmtpClient())
                {
                    // Mono's SmtpClient takes only the network settings from the section: the delivery
                    // method and pickup folder are read here.
                    var smtpSection = ConfigurationManager.GetSection("system.net/mailSettings/smtp") as SmtpSection;
                    if (smtpSection != null && smtpSection.DeliveryMethod == SmtpDeliveryMethod.SpecifiedPickupDirectory)
                    {
                        mailSender.DeliveryMethod = smtpSection.DeliveryMethod;
                        mailSender.PickupDirectoryLocation = smtpSection.SpecifiedPickupDirectory.PickupDirectoryLocation;
                    }
                    mailSender.Send(mailMessage);
                }
            }
        }
    }
}
