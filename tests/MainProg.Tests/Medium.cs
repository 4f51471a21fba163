using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using WindowsInstaller;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MainProg.Tests
{
    /// <summary>
    /// The installation medium of the tests, built once per run with wixl into a temporary folder,
    /// with the tests' own product data, package contents, installed-products store and settings
    /// folder, and msiexec (the stand-in beside the test assembly) on PATH.
    /// </summary>
    internal static class Medium
    {
        internal static readonly string Root = Path.Combine(Path.GetTempPath(), "mainprog-tests-" + Process.GetCurrentProcess().Id);
        internal static readonly string Folder = Path.Combine(Root, "medium");
        internal static readonly string Store = Path.Combine(Root, "store");
        internal static readonly List<string> Messages = new List<string>();
        internal static StringWriter Output;

        // Name, version, x64 package, Product64BitsProp, category, unique product code in each version.
        private static readonly string[][] Products =
        {
            new[] { "Alpha", "2.0.0", "", "_32bits", "DnvsApp", "false" },
            new[] { "Beta", "1.5.0", "", "_32bits", "DnvsApp", "true" },
            new[] { "Common", "1.0.0", "", "_32bits", "Common", "false" },
            new[] { "Wave", "3.0.0", "x64", "_64bitsOnly", "DnvsApp", "false" },
            new[] { "Delta", "1.0.0", "x64", "_32bits", "DnvsApp", "false" },
            new[] { "Gamma", "", "", "_32bits", "DnvsApp", "false" }
        };

        // Group, short name, category, then its products; the core product comes first.
        private static readonly string[][] Groups =
        {
            new[] { "Hull Tools", "HullTools", "DnvsApp", "Alpha", "Beta", "Common" },
            new[] { "Waves", "Waves", "DnvsApp", "Wave" },
            new[] { "Extras", "Extras", "DnvsApp", "Gamma", "Delta" },
            new[] { "Common Components", "Common", "Common" }
        };

        static Medium()
        {
            Directory.CreateDirectory(Folder);
            File.WriteAllText(Path.Combine(Root, "f.txt"), "payload");
            var data = "<InstallPackagesDataSet>";
            foreach (var g in Groups)
            {
                data += $"<ProductGroups><ProductGroup>{g[0]}</ProductGroup><ProductGroupNameShort>{g[1]}</ProductGroupNameShort>" +
                        $"<ProductGroupDescription>About {g[0]}.</ProductGroupDescription><DbProductGroupCategory>{g[2]}</DbProductGroupCategory></ProductGroups>";
                data += string.Concat(g.Skip(3).Select((p, i) => $"<ProductGroupPackages><ProductGroup>{g[0]}</ProductGroup>" +
                        $"<ProductName>MELVENIX Software {p}</ProductName><CoreProductInGroup>{(i == 0 ? "true" : "false")}</CoreProductInGroup></ProductGroupPackages>"));
            }
            foreach (var p in Products)
            {
                data += $"<InstallPackages><ProductName>MELVENIX Software {p[0]}</ProductName><UpgradeCode>{UpgradeCode(p[0])}</UpgradeCode>" +
                        $"<ProductDescription>{p[0]} does things.</ProductDescription><Product64BitsProp>{p[3]}</Product64BitsProp>" +
                        $"<DbProductCategory>{p[4]}</DbProductCategory><UniqueProductCodeInEachVersion>{p[5]}</UniqueProductCodeInEachVersion></InstallPackages>";
                if (p[1].Length > 0)
                {
                    Wixl(Path.Combine(Folder, p[0], p[0] + ".msi"), p[0], p[1], p[2]);
                }
            }
            File.WriteAllText(Path.Combine(Root, "InstallPackagesData.xml"), data + "</InstallPackagesDataSet>");
            File.WriteAllText(Path.Combine(Folder, "PackageContents.xml"), "<packageContents><packageName>Test medium 7</packageName>" +
                "<creationDate>2026-01-02</creationDate><includedApplication>" +
                "<includedProduct productName=\"MELVENIX Software Alpha\" productVersion=\"2.0.0\" dorVversion=\"V\" PackageStatus=\"Release\" />" +
                "<includedProduct productName=\"MELVENIX Software Wave\" productVersion=\"3.0.0\" dorVversion=\"D\" PackageStatus=\"Release\" />" +
                "<includedProduct productName=\"MELVENIX Software Beta\" productVersion=\"1.5.0\" dorVversion=\"V\" PackageStatus=\"InAcceptance\" />" +
                "</includedApplication></packageContents>");

            Program.ExeDirParentFolderFullName = Folder;
            ApplicationConfigs.ProductDataFileName = Path.Combine(Root, "InstallPackagesData.xml");
            Environment.SetEnvironmentVariable("WINDOWS_INSTALLER_STORE", Store);
            // The per-user settings file goes below LocalApplicationData, which follows XDG_DATA_HOME.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", Path.Combine(Root, "xdg"));
            Environment.SetEnvironmentVariable("PATH", AppDomain.CurrentDomain.BaseDirectory + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
            // Mono runs an msiexec.exe found in the current folder by its relative name from the
            // setup's working folder, where it is missing; so the current folder must not hold one.
            Environment.CurrentDirectory = Root;
            AppDomain.CurrentDomain.DomainUnload += (s, e) => Directory.Delete(Root, true);
        }

        internal static string UpgradeCode(string product) => Code(product, 1);

        internal static string ProductCode(string product) => Code(product, 2);

        private static string Code(string product, int kind) =>
            "{5A1E0000-0000-4000-8000-" + kind.ToString("D4") + Array.FindIndex(Products, p => p[0] == product).ToString("D8") + "}";

        internal static string Msi(string product) => Path.Combine(Folder, product, product + ".msi");

        /// <summary>
        /// Records a version of the product as installed, with a new product code unless one is given.
        /// </summary>
        internal static void Installed(string product, string version, string productCode = null) =>
            InstalledProducts.Save(new Dictionary<string, string>
            {
                ["ProductCode"] = productCode ?? Guid.NewGuid().ToString("B").ToUpperInvariant(),
                ["UpgradeCode"] = UpgradeCode(product),
                ["ProductName"] = "MELVENIX Software " + product,
                ["VersionString"] = version,
                ["PackageCode"] = Guid.NewGuid().ToString("B").ToUpperInvariant(),
                ["InstallLocation"] = "",
                ["LocalPackage"] = Msi(product)
            });

        private static void Wixl(string msi, string name, string version, string x64)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(msi));
            var wxs = msi + ".wxs";
            File.WriteAllText(wxs, "<Wix xmlns=\"http://schemas.microsoft.com/wix/2006/wi\">" +
                $"<Product Id=\"{ProductCode(name)}\" Name=\"MELVENIX Software {name}\" Version=\"{version}\" Manufacturer=\"MELVENIX\" UpgradeCode=\"{UpgradeCode(name)}\" Language=\"1033\">" +
                "<Package InstallerVersion=\"200\" Compressed=\"yes\" /><Media Id=\"1\" Cabinet=\"p.cab\" EmbedCab=\"yes\" />" +
                $"<Directory Id=\"TARGETDIR\" Name=\"SourceDir\"><Directory Id=\"ProgramFiles{(x64.Length > 0 ? "64" : "")}Folder\"><Directory Id=\"INSTALLDIR\" Name=\"{name}\">" +
                $"<Component Id=\"C\" Guid=\"{Code(name, 3)}\"{(x64.Length > 0 ? " Win64=\"yes\"" : "")}><File Id=\"F\" Name=\"f.txt\" Source=\"f.txt\" KeyPath=\"yes\" /></Component>" +
                "</Directory></Directory></Directory><Feature Id=\"Complete\" Level=\"1\"><ComponentRef Id=\"C\" /></Feature>" +
                "<CustomAction Id=\"SetARPINSTALLLOCATION\" Property=\"ARPINSTALLLOCATION\" Value=\"[INSTALLDIR]\" />" +
                "<InstallExecuteSequence><Custom Action=\"SetARPINSTALLLOCATION\" After=\"CostFinalize\" /></InstallExecuteSequence></Product></Wix>");
            var wixl = Process.Start(new ProcessStartInfo("wixl", $"-a {(x64.Length > 0 ? "x64" : "x86")} -o \"{msi}\" \"{wxs}\"") { UseShellExecute = false, WorkingDirectory = Root });
            wixl.WaitForExit();
            Assert.Equal(0, wixl.ExitCode);
        }

        /// <summary>
        /// Empties the store and the settings, and puts Program's static state back as at a start.
        /// </summary>
        internal static void Reset()
        {
            foreach (var dir in new[] { Store, Path.Combine(Root, "xdg") })
            {
                if (Directory.Exists(dir)) Directory.Delete(dir, true);
                Directory.CreateDirectory(dir);
            }
            Messages.Clear();
            Output = new StringWriter();
            Program.writeToOutput = TextWriter.Synchronized(Output);
            Program.JobsInQueueQ = new Utils.JobsQueue();
            Program.CommandArguments.bInitialSelectionsUsed = false;
            Program.BAnyInstallerErrors = false;
            Program.ErrorSuccessRebootRequired = false;
            Program.OutOfDiscSpace = false;
            ApplicationConfigs.MsiInstallDisplayOption = "/qb";
        }

        internal static void Msiexec(string arguments)
        {
            var msiexec = Process.Start(new ProcessStartInfo("msiexec.exe", arguments) { UseShellExecute = false });
            msiexec.WaitForExit();
            Assert.Equal(0, msiexec.ExitCode);
        }

        internal static InstallPackages Product(string product) =>
            Program.AppConfig.MelvenixInstPkgs.Single(o => o.productName == "MELVENIX Software " + product);

        /// <summary>
        /// Starts the installer and cancels its first dialog, leaving Program as the start made it.
        /// </summary>
        internal static Form Start()
        {
            Form first = null;
            Run(new string[0], f => (first = f) != null && Click(f, "buttonCancel"));
            return first;
        }

        /// <summary>
        /// Runs the installer. A timer takes the steps one after the other on the dialog in front,
        /// each step retried until it returns true, and closes any message box, keeping its text in
        /// Messages. An exception, or steps left after 30 seconds, fail the test.
        /// </summary>
        internal static int Run(string[] args, params Func<Form, bool>[] steps)
        {
            var errors = new List<Exception>();
            var next = 0;
            var end = DateTime.Now.AddSeconds(30);
            void Fail(Exception e)
            {
                errors.Add(e);
                Program.NextDlg = Program.NextDialog.None;
                Application.ExitThread();
            }
            System.Threading.ThreadExceptionEventHandler onException = (s, e) => Fail(e.Exception);
            Application.ThreadException += onException;
            int exitCode;
            using (var timer = new Timer { Interval = 100 })
            {
                timer.Tick += (s, e) =>
                {
                    try
                    {
                        var forms = Application.OpenForms.Cast<Form>().ToList();
                        var box = forms.FirstOrDefault(f => f.GetType().Name == "MessageBoxForm");
                        if (box != null)
                        {
                            Messages.Add(Field<string>(box, "msgbox_text"));
                            box.Close();
                        }
                        else if (DateTime.Now > end)
                        {
                            throw new TimeoutException("Step " + next + " not taken on " + forms.LastOrDefault());
                        }
                        else if (next < steps.Length && forms.Count > 0 && steps[next](forms.Last()))
                        {
                            next++;
                        }
                    }
                    catch (Exception x)
                    {
                        Fail(x);
                    }
                };
                timer.Start();
                exitCode = Program.Run(args);
            }
            Application.ThreadException -= onException;
            Assert.Empty(errors);
            Assert.Equal(steps.Length, next);
            return exitCode;
        }

        /// <summary>
        /// A step that runs once on the dialog T.
        /// </summary>
        internal static Func<Form, bool> On<T>(Action<T> act) where T : Form => f =>
        {
            if (!(f is T t)) return false;
            act(t);
            return true;
        };

        /// <summary>
        /// A step that waits until the dialog T meets the condition.
        /// </summary>
        internal static Func<Form, bool> Until<T>(Func<T, bool> done) where T : Form => f => f is T t && done(t);

        /// <summary>
        /// Presses the button as the user does, after the current timer tick, so that a message box
        /// it shows is closed by the next tick.
        /// </summary>
        internal static bool Click(Form form, string button)
        {
            var b = Field<Button>(form, button);
            form.BeginInvoke((Action)b.PerformClick);
            return true;
        }

        internal static T Field<T>(object o, string name)
        {
            for (var t = o.GetType(); t != null; t = t.BaseType)
            {
                var f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (f != null) return (T)f.GetValue(o);
            }
            throw new MissingFieldException(o.GetType().Name, name);
        }

        internal static object Call(object o, string method, params object[] args) =>
            o.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, args);

        internal static List<string> Lines(FormApplicationsSelections f) =>
            f.listBoxDescription.Items.Cast<FormApplicationsSelections.DescriptionListBoxItem>().Select(i => i.Message).ToList();
    }

    /// <summary>
    /// Each test starts from an empty store and Program's start state.
    /// </summary>
    public abstract class InstallerTest
    {
        protected InstallerTest()
        {
            Medium.Reset();
        }
    }
}
