// Stands in for the Windows Installer command-line program msiexec.exe. "/i package NAME=value ..."
// records the package's product as installed (INSTALLDIR becomes its InstallLocation); "/x code"
// removes an installed product. Other switches such as /qb and /qn are accepted and ignored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using WindowsInstaller;

/// <summary>
/// Runs no installation: it only opens the package read-only, reads its product, upgrade and
/// package codes, name and version, and saves them with INSTALLDIR as one installed-products entry.
/// </summary>
internal static class Program
{
    private static int Main(string[] args)
    {
        var words = args.ToList();
        string action = words.Count > 1 ? words[0].ToLowerInvariant() : "";
        if (action == "/x")
        {
            if (InstalledProducts.Remove(words[1])) return 0;
            Console.Error.WriteLine("This action is only valid for products that are currently installed: " + words[1]);
            return 1605;
        }
        if (action != "/i")
        {
            Console.Error.WriteLine("Usage: msiexec /i package [NAME=value ...] [/qb|/qn] | /x ProductCode [/qn]");
            return 1639;
        }
        var properties = words.Skip(2).Where(w => w.Contains('='))
            .ToDictionary(w => w.Substring(0, w.IndexOf('=')).ToUpperInvariant(), w => w.Substring(w.IndexOf('=') + 1));
        try
        {
            string package = Path.GetFullPath(words[1]);
            var installer = new Installer();
            Database db = installer.OpenDatabase(package, MsiOpenDatabaseMode.msiOpenDatabaseModeReadOnly);
            string Property(string name)
            {
                View view = db.OpenView("SELECT Value FROM Property WHERE Property = ?");
                Record parameters = installer.CreateRecord(1);
                parameters[1] = name;
                view.Execute(parameters);
                string value = view.Fetch()?[1] ?? "";
                view.Close();
                return value;
            }
            var product = new Dictionary<string, string>
            {
                ["ProductCode"] = Property("ProductCode").ToUpperInvariant(),
                ["UpgradeCode"] = Property("UpgradeCode").ToUpperInvariant(),
                ["ProductName"] = Property("ProductName"),
                ["VersionString"] = Property("ProductVersion"),
                ["PackageCode"] = (string)db.SummaryInformation[0].Property[9],
                ["InstallLocation"] = properties.TryGetValue("INSTALLDIR", out var dir) ? dir : "",
                ["LocalPackage"] = package
            };
            if (product["ProductCode"] == "") throw new InvalidDataException("The package has no ProductCode");
            InstalledProducts.Save(product);
            return 0;
        }
        catch (Exception e)
        {
            Console.Error.WriteLine("This installation package could not be opened: " + words[1] + " (" + e.Message + ")");
            return 1619;
        }
    }
}
