// Launcher: the phone on a terminal. Starts the app, then reads one command a line from standard input and prints each screen.
using System;
using System.Linq;
using System.Text;

namespace Launcher
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Console.InputEncoding = Encoding.UTF8;
            Console.OutputEncoding = Encoding.UTF8;
            using (var phone = Phone.Start(offline: args.Contains("--offline")))
            {
                Console.WriteLine(phone.Screen());
                string line;
                while (!phone.IsClosed && (line = Console.ReadLine()) != null)
                {
                    if (line.Trim().Length == 0)
                        continue;
                    Console.WriteLine("> " + line.Trim());
                    Console.WriteLine(phone.Do(line));
                }
            }
            return 0;
        }
    }
}
