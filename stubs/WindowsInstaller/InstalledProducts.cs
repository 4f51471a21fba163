// Stands in for Windows Installer's registration of installed products: one "Name=Value" text file
// per product, named by its upper-case ProductCode, in the folder WINDOWS_INSTALLER_STORE (default
// LocalApplicationData/WindowsInstallerStandIn). Shared by the library and the msiexec stand-in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace WindowsInstaller
{
    public static class InstalledProducts
    {
        private static string Folder
        {
            get
            {
                var folder = Environment.GetEnvironmentVariable("WINDOWS_INSTALLER_STORE");
                return string.IsNullOrEmpty(folder)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "WindowsInstallerStandIn")
                    : folder;
            }
        }

        private static string FileOf(string productCode) => Path.Combine(Folder, productCode.Trim().ToUpperInvariant() + ".txt");

        private static Dictionary<string, string> Parse(string file) =>
            File.ReadAllLines(file).Where(l => l.Contains('=')).ToDictionary(l => l.Substring(0, l.IndexOf('=')), l => l.Substring(l.IndexOf('=') + 1));

        /// <summary>
        /// Null when the product is not installed.
        /// </summary>
        public static Dictionary<string, string> Read(string productCode) =>
            File.Exists(FileOf(productCode)) ? Parse(FileOf(productCode)) : null;

        internal static IEnumerable<Dictionary<string, string>> All() =>
            Directory.Exists(Folder) ? Directory.GetFiles(Folder, "*.txt").Select(Parse) : Enumerable.Empty<Dictionary<string, string>>();

        /// <summary>
        /// Replaces any product with the same ProductCode.
        /// </summary>
        public static void Save(Dictionary<string, string> product)
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllLines(FileOf(product["ProductCode"]), product.Select(p => p.Key + "=" + p.Value));
        }

        /// <summary>
        /// False when the product was not installed.
        /// </summary>
        public static bool Remove(string productCode)
        {
            if (!File.Exists(FileOf(productCode))) return false;
            File.Delete(FileOf(productCode));
            return true;
        }
    }
}
