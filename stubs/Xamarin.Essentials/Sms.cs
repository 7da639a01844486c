// Stand-in for Xamarin.Essentials' Sms: composing a text shows the messaging app's draft as an "[sms]" trace line.
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public class SmsMessage
    {
        public SmsMessage(string body, IEnumerable<string> recipients)
        {
            Body = body;
            Recipients = recipients?.ToList() ?? new List<string>();
        }

        public string Body { get; set; }
        public List<string> Recipients { get; set; }
    }

    public static class Sms
    {
        public static Task ComposeAsync(SmsMessage message)
        {
            var to = message?.Recipients == null ? "" : string.Join(",", message.Recipients);
            Trace.WriteLine($"[sms] to={to}; body={message?.Body}");
            return Task.CompletedTask;
        }
    }
}
