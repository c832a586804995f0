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
                while (!File.Exists(Path.Combine(dir, "LanraVexGallery.csproj")))
                {
                    dir = Path.GetDirectoryName(dir);
                }
                return dir;
            }
        }

        public static string Data(string name)
        {
            return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }
    }
}
