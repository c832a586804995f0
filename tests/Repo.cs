namespace LanraVexGallery.Tests
{
    using System;
    using System.IO;

    internal static class Repo
    {
        /// <summary>The checkout's root: the folder above the tests that holds LanraVexGallery.csproj.</summary>
        public static string Root
        {
            get
            {
                string dir = AppDomain.CurrentDomain.BaseDirectory;
                // Walks up from the test binaries until it reaches the folder holding the project
                // file.
                while (!File.Exists(Path.Combine(dir, "LanraVexGallery.csproj")))
                {
                    dir = Path.GetDirectoryName(dir);
                }
                return dir;
            }
        }

        /// <summary>A port on 127.0.0.1 that nothing listens on now.</summary>
        public static int FreePort()
        {
            // Port 0 lets the system choose a free port. The listener is stopped so the site can
            // bind that port.
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        public static string Data(string name)
        {
            // Unlike Root, test data is read from beside the binaries.
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }
    }
}
