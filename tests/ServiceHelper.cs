// Test helper: starts the web service stand-in on a free port and feeds the scanner stand-in.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using VSOnlineCE.Core.VSOnlineService;
using VSOnlineService.StandIn;

namespace VSOnlineCE.Tests
{
    static class ServiceHelper
    {
        public const string Login = "demo";
        public const string Password = "secret";
        private static int _dropped;

        public static string ScannerFolder
        {
            get { return Path.Combine(Data.Application.GetStartupPath(), "Scanner"); }
        }

        /// <summary>
        /// Starts the stand-in (subscribed when asked, by this test's own call) and points the
        /// client and the settings at it.
        /// </summary>
        public static WebService Start(bool subscribed)
        {
            return Start(subscribed, FreePort());
        }

        public static WebService Start(bool subscribed, int port)
        {
            var service = new WebService(port, Login, Password, Path.Combine(Data.Application.GetStartupPath(), "service-data.xml"));
            if (subscribed)
            {
                service.MarkSubscribed();
            }
            service.Start();
            Client.BaseAddress = "http://127.0.0.1:" + port + "/";
            Client.Online = true;
            Data.Settings.Instance.Login = Login;
            Data.Settings.Instance.Password = Password;
            Data.Settings settings = Data.Settings.Instance;
            settings.NetworkMode = Data.NetworkMode.Auto;
            settings.HideScansEnabled = false;
            settings.HideCounterButtons = false;
            settings.DisplayAddress = true;
            settings.DisplayId = true;
            return service;
        }

        /// <summary>
        /// Points the client at a port where nothing listens.
        /// </summary>
        public static int Unreachable()
        {
            int port = FreePort();
            Client.BaseAddress = "http://127.0.0.1:" + port + "/";
            return port;
        }

        /// <summary>
        /// Leaves one scan waiting in the scanner stand-in's folder.
        /// </summary>
        public static void Drop(string text)
        {
            Directory.CreateDirectory(ScannerFolder);
            foreach (string file in Directory.GetFiles(ScannerFolder))
            {
                File.Delete(file);
            }
            File.WriteAllText(Path.Combine(ScannerFolder, "scan" + Interlocked.Increment(ref _dropped) + ".txt"), text);
        }

        public static void WaitFor(Func<bool> condition)
        {
            for (int i = 0; i < 150 && !condition(); i++)
            {
                Thread.Sleep(100);
            }
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }
    }
}
