// A stand-in for the bot LordsMonitor keeps running, which can't be had here: it only greets the
// monitor on the pipe "lm-monitor" and exits with code 0 when "exit" arrives on "lm-app".
using System;
using System.Threading;
using LordsMonitor;

namespace LordsMobileBot
{
    static class Program
    {
        static void Main()
        {
            MessageServer.SendMessageAsync("lm-monitor", "LordsMobileBot started");
            MessageServer.StartListeningAsync("lm-app", message =>
            {
                if (message == "exit")
                {
                    Environment.Exit(0);
                }
            });
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
