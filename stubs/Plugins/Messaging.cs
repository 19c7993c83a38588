// Stand-in for Plugin.Messaging (Xam.Plugins.Messaging): e-mail is written to <data>/outbox/, one folder per
// message holding message.txt (recipients, subject, body) and copies of its attachments.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Plugin.Messaging
{
    public static class CrossMessaging
    {
        public static IMessaging Current { get; } = new MessagingImplementation();
    }

    public interface IMessaging
    {
        IEmailTask EmailMessenger { get; }
    }

    public interface IEmailTask
    {
        bool CanSendEmail { get; }
        bool CanSendEmailAttachments { get; }
        void SendEmail(IEmailMessage email);
    }

    public interface IEmailMessage
    {
        List<string> Recipients { get; }
        string Subject { get; }
        string Message { get; }
        List<EmailAttachment> Attachments { get; }
    }

    public class EmailAttachment
    {
        public EmailAttachment(string filePath, string contentType)
        {
            FilePath = filePath;
            ContentType = contentType;
        }

        public string FilePath { get; }
        public string ContentType { get; }
    }

    public class EmailMessageBuilder
    {
        private readonly EmailMessage message = new EmailMessage();

        public EmailMessageBuilder To(string to)
        {
            if (!string.IsNullOrWhiteSpace(to))
                message.Recipients.Add(to);
            return this;
        }

        public EmailMessageBuilder Subject(string subject)
        {
            message.Subject = subject ?? "";
            return this;
        }

        public EmailMessageBuilder Body(string body)
        {
            message.Message = body ?? "";
            return this;
        }

        public EmailMessageBuilder WithAttachment(string filePath, string contentType)
        {
            if (string.IsNullOrWhiteSpace(filePath))
                throw new ArgumentNullException(nameof(filePath));
            message.Attachments.Add(new EmailAttachment(filePath, contentType));
            return this;
        }

        public IEmailMessage Build() => message;

        private sealed class EmailMessage : IEmailMessage
        {
            public List<string> Recipients { get; } = new List<string>();
            public string Subject { get; set; } = "";
            public string Message { get; set; } = "";
            public List<EmailAttachment> Attachments { get; } = new List<EmailAttachment>();
        }
    }

    internal sealed class MessagingImplementation : IMessaging
    {
        public IEmailTask EmailMessenger { get; } = new EmailTask();
    }

    internal sealed class EmailTask : IEmailTask
    {
        public bool CanSendEmail => true;

        public bool CanSendEmailAttachments => true;

        public void SendEmail(IEmailMessage email)
        {
            if (email == null)
                throw new ArgumentNullException(nameof(email));

            string outbox = Plugins.DataFolder.Sub("outbox");
            string stamp = DateTime.Now.ToString("yyyyMMdd-HHmmss-fff");
            string folder = Path.Combine(outbox, stamp);
            for (int n = 2; Directory.Exists(folder); n++)
                folder = Path.Combine(outbox, stamp + "-" + n);
            Directory.CreateDirectory(folder);

            var text = new StringBuilder();
            text.Append("To: ").AppendLine(string.Join(", ", email.Recipients));
            text.Append("Subject: ").AppendLine(email.Subject);
            foreach (EmailAttachment attachment in email.Attachments)
            {
                string name = Path.GetFileName(attachment.FilePath);
                if (File.Exists(attachment.FilePath))
                {
                    File.Copy(attachment.FilePath, Path.Combine(folder, name), true);
                    text.Append("Attachment: ").Append(name).Append(" (").Append(attachment.ContentType).AppendLine(")");
                }
                else
                {
                    text.Append("Attachment missing: ").AppendLine(attachment.FilePath);
                }
            }
            text.AppendLine();
            text.AppendLine(email.Message);
            File.WriteAllText(Path.Combine(folder, "message.txt"), text.ToString());

            Xamarin.Forms.ConsoleScreen.Notify("e-mail to " + string.Join(", ", email.Recipients) + ": \"" + email.Subject + "\" written to " + folder);
        }
    }
}
