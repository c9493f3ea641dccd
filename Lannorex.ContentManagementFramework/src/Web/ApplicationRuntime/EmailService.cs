/*
 * Sends an email described by a BaseEmail entity. After a null check and a call to Prepare, a
 * non-empty TemplateUrl switches the body to template mode: the template file is mapped to a
 * server path, read as UTF-8, has each **Key** placeholder replaced with its value, and becomes
 * the body. The message then goes to EmailSender with the entity's From, To, Bcc, Subject and
 * Body.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Web;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.SystemFacade.Common;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
    [ComVisible(false)]
    public static class EmailService
    {
        /// <summary>
        /// Отправляет сообщение
        /// </summary>
        /// <param name="emailEntity">Структура, содержащая сообщение</param>
        [ComVisible(false)]
        public static void Send<T>(BaseEmail<T> emailEntity)
            where T : class, new()
        {
            Guard.ArgumentNotNull(emailEntity, "emailEntity");
            // Prepare runs before TemplateUrl and ReplacementProperties are read, so anything it
            // sets on the entity is used below.
            emailEntity.Prepare();
            if(!String.IsNullOrEmpty(emailEntity.TemplateUrl))
            {
                // MapPath goes through HttpContext.Current, so template mode needs a current web
                // request.
                string templateVirtualPath = HttpContext.Current.Server.MapPath(emailEntity.TemplateUrl);
                string templateContent = File.ReadAllText(templateVirtualPath, Encoding.UTF8);
                Dictionary<string, string> replacementProperties = emailEntity.ReplacementProperties;
                foreach (KeyValuePair<string, string> replacementProperty in replacementProperties)
                {
                    // For example, key UserName with value admin turns every **UserName** in the
                    // template into admin; passes run in dictionary order over the already-changed
                    // text.
                    templateContent = templateContent.Replace(string.Format("**{0}**", replacementProperty.Key), replacementProperty.Value);
                }
                // In template mode, any Body set earlier is replaced.
                emailEntity.Body = templateContent;
            }
            EmailSender.SendMessage(emailEntity.From, emailEntity.To, emailEntity.Bcc, emailEntity.Subject, emailEntity.Body, null);
        }
    }
}
