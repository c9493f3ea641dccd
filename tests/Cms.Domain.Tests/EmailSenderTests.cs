using System;
using System.Collections.Generic;
using System.IO;
using Lannorex.ContentManagementFramework.SystemFacade.Common;
using Xunit;

namespace Cms.Domain.Tests
{
    /// <summary>
    /// Mails with attached files, as EmailSender sends them.
    /// </summary>
    public class EmailSenderTests
    {
        [Fact]
        public void A_send_that_fails_leaves_the_attached_files_free()
        {
            var file = Path.GetTempFileName();
            try
            {
                // No SMTP server is configured for the tests, so the send throws.
                Assert.Throws<InvalidOperationException>(() => EmailSender.SendMessage("site@example.com", "editor@example.com", null, "Report", "<p>Attached.</p>", new List<string> { file }));

                using (new FileStream(file, FileMode.Open, FileAccess.ReadWrite, FileShare.None))
                {
                }
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
