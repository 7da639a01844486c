// Launcher: collects the `[tag] text` lines stand-ins write for what the phone did, until the next screen shows them.
using System.Collections.Generic;
using System.Diagnostics;
using System.Text;

namespace Launcher
{
    sealed class TraceLines : TraceListener
    {
        readonly object gate = new object();
        readonly StringBuilder partial = new StringBuilder();
        readonly List<string> lines = new List<string>();

        public override void Write(string message)
        {
            lock (gate)
                partial.Append(message);
        }

        public override void WriteLine(string message)
        {
            lock (gate)
            {
                partial.Append(message);
                var line = partial.ToString();
                partial.Clear();
                if (line.StartsWith("["))
                    lines.Add(line);
            }
        }

        public string[] Take()
        {
            lock (gate)
            {
                var taken = lines.ToArray();
                lines.Clear();
                return taken;
            }
        }
    }
}
