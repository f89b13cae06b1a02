// Starts the web service stand-in: VSOnlineService.exe <port> <login> <password> [data file].
using System;
using System.IO;
using System.Threading;

namespace VSOnlineService.StandIn
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Usage: VSOnlineService.exe <port> <login> <password> [data file]");
                return 1;
            }
            string dataFile = args.Length > 3 ? args[3] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "service-data.xml");
            var service = new WebService(int.Parse(args[0]), args[1], args[2], dataFile);
            service.Start();
            Console.WriteLine("Listening on http://127.0.0.1:" + args[0] + "/");
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }
    }
}
