// Stand-in for Xamarin.Essentials' Email: composing a mail shows the mail app's draft as a "[mail]" trace line.
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class EmailMessage
    {
        public string Subject { get; set; }
        public string Body { get; set; }
        public List<string> To { get; set; }
        public List<string> Bcc { get; set; }
    }

    public static class Email
    {
        public static Task ComposeAsync(EmailMessage message)
        {
            var to = message?.To == null ? "" : string.Join(",", message.To);
            Trace.WriteLine($"[mail] to={to}; subject={message?.Subject}; body={message?.Body}");
            return Task.CompletedTask;
        }
    }
}
