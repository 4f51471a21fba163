/*
 * Starts the installer and drives its dialogs. Main sets up Windows Forms and, on Windows NT, a
 * console writer that it disposes at the end. Run then parses the command line and creates
 * ApplicationConfigs with a log handler; when its init succeeds, Run reads product codes from the
 * medium, checks the installed applications, and turns the named applications or groups into
 * preselections. The errors and warnings collected so far are shown once: a silent install stops
 * there on errors, and otherwise fills the job queue and goes straight to installing. Each dialog
 * then runs in turn, and the static NextDlg, set while a dialog runs, chooses the next one.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Serialization;

namespace MainProg
{
    /// <summary>
    /// The installer's start: reads the command line, the product data, the medium and the installed
    /// products, then runs the dialogs one after the other as NextDlg asks for them.
    /// </summary>
    [Localizable(false)]
    internal static class Program
    {
        /// <summary>
        /// Values of NextDlg: CreateDialog maps each value to a form, Uninstall and any unlisted
        /// value fall through to FormUninstall, and None ends the loop in Run.
        /// </summary>
        internal enum NextDialog
        {
            None,
            ApplicationSelection,
            RunInstall,
            MaintenanceSelection,
            LicenseConfiguration,
            Uninstall
        }

        /// <summary>
        /// Products the code treats in a special way; each name is a product name of the product data
        /// without its spaces.
        /// </summary>
        internal enum SelectPackage
        {
            SesamExplorer
        }

        /// <summary>
        /// The command line arguments; each field is named as the argument it is set by.
        /// </summary>
        internal class CommandArguments
        {
            /// <summary>
            /// Cleared until the selection dialog has built its first job queue, so the tree takes its
            /// selections from the command line only once.
            /// </summary>
            internal static bool bInitialSelectionsUsed;

            internal bool SILENT_INSTALL;
            internal bool INSTALL_APPLICATION_OR_GROUP;
            internal readonly List<string> InstallApplicationsOrGroups = new List<string>();
            internal bool DisplayArgumentsDescription = true;
            internal string Errors = "";

            /// <summary>
            /// An argument may start with any run of '-' or '/', and its name is matched without
            /// regard to case, so "/silent_install" and "--SILENT_INSTALL" both set SILENT_INSTALL;
            /// any text after '=' on SILENT_INSTALL is ignored.
            /// </summary>
            internal CommandArguments(IEnumerable<string> args)
            {
                foreach (var arg in args)
                {
                    // Splits at the first '=' only: "INSTALL_APPLICATION_OR_GROUP=A=B" gives the
                    // name and the value "A=B".
                    var nameAndValue = arg.TrimStart('-', '/').Split(new[] { '=' }, 2);
                    switch (nameAndValue[0].ToUpperInvariant())
                    {
                        case "SILENT_INSTALL":
                            SILENT_INSTALL = true;
                            break;
                        case "INSTALL_APPLICATION_OR_GROUP":
                            INSTALL_APPLICATION_OR_GROUP = true;
                            if (nameAndValue.Length > 1)
                            {
                                // Trims each comma-separated name and drops empty ones, so "=A,
                                // B,," adds "A" and "B"; a repeated argument adds to the same
                                // list, and with no '=' only the flag is set.
                                InstallApplicationsOrGroups.AddRange(nameAndValue[1].Split(',').Select(o => o.Trim()).Where(o => o.Length > 0));
                            }
                            break;
                        default:
                            // Each unknown argument adds a line that starts with "\n"; Run trims
                            // the leading one before it shows the text.
                            Errors += "\nUnknown argument: " + arg;
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Starts from no arguments, so the field is not null before Run replaces it.
        /// </summary>
        internal static CommandArguments commandArguments = new CommandArguments(new string[0]);
        internal static ApplicationConfigs AppConfig;
        /// <summary>
        /// Read by Run's silent path to decide whether anything is to be installed, and by
        /// GetAllSelectedApplicationsFromJobsInQueue to check the queued products.
        /// </summary>
        internal static Utils.JobsQueue JobsInQueueQ = new Utils.JobsQueue();
        internal static StreamWriter StdOutWriter;
        internal static TextWriter writeToOutput = Console.Out;
        internal static WindowsInstaller.Installer Msinstaller = new WindowsInstaller.Installer();
        internal static RedistributableFiles redistributableFiles;
        internal static List<string> removeSesamPrefixInTheseApplicationNames = new List<string>();

        /// <summary>
        /// Run clears this before each dialog, so another dialog follows only if it is set again
        /// while the current one runs.
        /// </summary>
        internal static NextDialog NextDlg;
        /// <summary>
        /// Run places each dialog at this point before running it.
        /// </summary>
        internal static Point CurrentDialogPosition = new Point(100, 100);
        internal static float dialogFontsize = 9F;
        internal static string SesamExplorerToolTipText = "";
        internal static bool BShowAllApplicationsGroupInSelectionDialog;
        internal static bool ErrorSuccessRebootRequired;
        internal static bool BAnyInstallerErrors;
        internal static bool OutOfDiscSpace;

        internal static bool Is64BitOperatingSystem => Environment.Is64BitOperatingSystem;

        /// <summary>
        /// The installation medium: the folder above the one holding the installer.
        /// </summary>
        internal static string ExeDirParentFolderFullName = Directory.GetParent(AppDomain.CurrentDomain.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).FullName;

        [STAThread]
        private static int Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            NativeMethods.GuiConsoleWriter consoleWriter = null;
            // On Windows NT platforms, output switches to StdOutWriter, which is read only after
            // the GuiConsoleWriter has been constructed; on other platforms output stays
            // Console.Out.
            if (Environment.OSVersion.Platform == PlatformID.Win32NT)
            {
                consoleWriter = new NativeMethods.GuiConsoleWriter();
                writeToOutput = StdOutWriter;
            }
            // The finally disposes the console writer whether Run returns an exit code or throws.
            try
            {
                return Run(args);
            }
            finally
            {
                consoleWriter?.Dispose();
            }
        }

        /// <summary>
        /// Returns the exit code: 1 when a silent install stops on errors or any setup failed.
        /// </summary>
        internal static int Run(string[] args)
        {
            // Replaces the empty default, so every later check of the arguments sees the real
            // ones.
            commandArguments = new CommandArguments(args);
            if (commandArguments.SILENT_INSTALL)
            {
                // Set before ApplicationConfigs is created; "/qn" is the msiexec switch for an
                // install with no user interface.
                ApplicationConfigs.MsiInstallDisplayOption = "/qn";
            }
            var logEventHandler = new InstallerLogEventHandler();
            AppConfig = new ApplicationConfigs(logEventHandler);
            // When the init returns false, the medium and the installed products are not read, but
            // the preselection and the message below still run, so the log handler's errors are
            // still shown.
            if (AppConfig.InitMelvenixInstallerPackages(false))
            {
                GetAllProductPackagesProductCodesFromMedia();
                AppConfig.CheckInstalledMelvenixApplications();
            }
            foreach (var name in commandArguments.InstallApplicationsOrGroups)
            {
                // A name for which no products come back is preselected as a single product with
                // the flag false; a name that returns products preselects each of them with the
                // default flag, so a group expands to its members.
                var groupProducts = AppConfig.GetProductNamesInGroup(name);
                if (groupProducts.Count == 0)
                {
                    AppConfig.PreselectedProducts.AddProduct(new PreselectProductClass(name, false));
                }
                foreach (var productName in groupProducts)
                {
                    AppConfig.PreselectedProducts.AddProduct(new PreselectProductClass(productName));
                }
            }

            // Warnings are shown with the errors, but only errors stop a silent install.
            var errors = commandArguments.Errors + logEventHandler.GetErrors() + AppConfig.PreselectedProducts.GetErrors();
            var messages = errors + AppConfig.PreselectedProducts.GetWarnings();
            if (messages.Length > 0)
            {
                if (commandArguments.DisplayArgumentsDescription)
                {
                    messages += "\n\n" + ArgumentsDescription();
                }
                // Trims the leading "\n" of the first argument error and any trailing one, so
                // "\nUnknown argument: x" shows as "Unknown argument: x".
                ShowMessage(messages.Trim('\n'));
                // An interactive run, or a silent run with only warnings, goes on after the
                // message.
                if (commandArguments.SILENT_INSTALL && errors.Length > 0)
                {
                    return 1;
                }
            }

            if (commandArguments.SILENT_INSTALL)
            {
                // The selection dialog is built, not shown: its tree fills the job queue.
                using (new FormApplicationsSelections())
                {
                }
                // An empty selection is not a failure: the silent run ends with exit code 0.
                if (JobsInQueueQ.Count() == 0)
                {
                    writeToOutput.WriteLine("Status: No application is selected for install/upgrade");
                    return 0;
                }
                NextDlg = NextDialog.RunInstall;
            }
            else
            {
                // An interactive run starts at license configuration when ApplicationConfigs asks
                // for it, and otherwise at the maintenance selection.
                NextDlg = AppConfig.ShowLicenseConfigAndDestFolders ? NextDialog.LicenseConfiguration : NextDialog.MaintenanceSelection;
            }

            while (NextDlg != NextDialog.None)
            {
                var dialog = NextDlg;
                // Cleared first, so a dialog that closes without choosing a next one ends the
                // loop.
                NextDlg = NextDialog.None;
                // Each form is disposed when Application.Run returns, that is, once the form
                // closes, and before the next form is created.
                using (var form = CreateDialog(dialog))
                {
                    form.Location = CurrentDialogPosition;
                    Application.Run(form);
                }
            }
            // Only BAnyInstallerErrors decides the final code; start-up errors in an interactive
            // run do not make it 1.
            return BAnyInstallerErrors ? 1 : 0;
        }

        private static Form CreateDialog(NextDialog dialog)
        {
            switch (dialog)
            {
                case NextDialog.ApplicationSelection:
                    return new FormApplicationsSelections();
                case NextDialog.RunInstall:
                    var form = new FormReadyToInstall();
                    if (commandArguments.SILENT_INSTALL)
                    {
                        // A silent install presses Finish itself once the queue is done.
                        form.buttonStartAction.TextChanged += (sender, e) =>
                        {
                            if (form.buttonStartAction.Text == "Finish")
                            {
                                // BeginInvoke posts the click so that it runs after the
                                // TextChanged handler returns instead of inside it; the handler
                                // matches the exact text "Finish", so a different label means the
                                // click never happens.
                                form.BeginInvoke((Action)(() => form.buttonStartAction.PerformClick()));
                            }
                        };
                    }
                    return form;
                case NextDialog.MaintenanceSelection:
                    return new FormMaintenanceSelection();
                case NextDialog.LicenseConfiguration:
                    return new FormLicenseConfiguration();
                default:
                    return new FormUninstall();
            }
        }

        /// <summary>
        /// Silent runs print the message, others show it in a message box.
        /// </summary>
        internal static void ShowMessage(string message)
        {
            if (commandArguments.SILENT_INSTALL)
            {
                writeToOutput.WriteLine(message);
            }
            else
            {
                MessageBox.Show(message, ApplicationConfigs.DialogProductText);
            }
        }

        /// <summary>
        /// Reads AppConfig for the group names, so it must only be called after Run has created
        /// AppConfig.
        /// </summary>
        private static string ArgumentsDescription()
        {
            return "Arguments:\n" +
                   "  SILENT_INSTALL\n" +
                   "      Installs the selected applications without dialogs, printing progress and summary.\n" +
                   "  INSTALL_APPLICATION_OR_GROUP=<name>[,<name>...]\n" +
                   "      Selects these applications, or all applications of these groups, instead of all available.\n" +
                   "      Groups on this medium: " + AppConfig.GetAvailableMelvenixApplicationGroupNames(", ", true);
        }

        internal static XmlSerializer CreateDefaultXmlSerializer(Type type)
        {
            return new XmlSerializer(type);
        }

        internal static void GetAllProductPackagesProductCodesFromMedia()
        {
            AppConfig.GetAllProductPackagesProductCodesFromMedia();
        }

        /// <summary>
        /// Checks the products named on the command line; explicitly named applications are checked
        /// even where the default rules would leave them out.
        /// </summary>
        internal static void SetCheckStateFromListOfPreselectedApps()
        {
            foreach (var product in AppConfig.MelvenixInstPkgs.Where(o => o.IsPreselected))
            {
                product.NodeProp.SetNewState(true, product.IsPreselectedAndUseDefaultInheritCheck);
            }
        }

        internal static void GetAllSelectedApplicationsFromJobsInQueue()
        {
            foreach (var job in JobsInQueueQ.Jobs)
            {
                // Each job's ProductIndex indexes MelvenixInstPkgs; this only sets Checked, so
                // products outside the queue keep whatever state they had.
                AppConfig.MelvenixInstPkgs[job.ProductIndex].NodeProp.Checked = true;
            }
        }

        internal static bool isMsiexec_running()
        {
            // True while any process named msiexec exists, whoever started it.
            return Process.GetProcessesByName("msiexec").Length > 0;
        }

        internal static string GetProductUpgradeCode(SelectPackage package)
        {
            // Compares with spaces removed and case kept: "Sesam Explorer" matches SesamExplorer
            // but "sesam explorer" does not. The first match wins, and no match gives "".
            var product = AppConfig.ProdDataFile.ProductConfigDs.InstallPackages
                .FirstOrDefault(o => o.ProductName.Replace(" ", "") == package.ToString());
            return product == null ? "" : product.UpgradeCode;
        }
    }
}
