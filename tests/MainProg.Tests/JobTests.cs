/*
 * Drives the installer end to end through Medium.Run: each test seeds the installed-products
 * store, hands Run a list of steps that act on whichever dialog is in front, and then checks
 * texts, exit codes and the store the run left behind. InstallerTest's constructor resets the
 * store, the settings and Program's static state before every test, so each test sees only what it
 * sets up. The products come from the medium Medium builds: Alpha, Beta and Common in Hull Tools,
 * Wave in Waves, and Gamma and Delta in Extras.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static MainProg.Tests.Medium;

namespace MainProg.Tests
{
    /// <summary>
    /// The installer's jobs, run by Program.Run on the test medium with its dialogs driven as a user
    /// drives them.
    /// </summary>
    public class JobTests : InstallerTest
    {
        private static readonly string[] NoArguments = new string[0];

        /// <summary>
        /// Searches the tree depth-first for the first node whose Text matches; a match in a
        /// subtree comes back from the recursive call, and FirstOrDefault skips the nulls of
        /// branches without one, so the result is null when no node matches.
        /// </summary>
        private static TreeNode Node(TreeNodeCollection nodes, string text) =>
            nodes.Cast<TreeNode>().Select(n => n.Text == text ? n : Node(n.Nodes, text)).FirstOrDefault(n => n != null);

        /// <summary>
        /// A product counts as installed when the store holds any entry with its upgrade code,
        /// whatever the version; Medium.UpgradeCode derives that code from the product's index in
        /// the medium's product list.
        /// </summary>
        private static bool IsInstalled(string product) => Program.Msinstaller.get_RelatedProducts(UpgradeCode(product)).Count > 0;

        [Fact]
        public void StartFindsSetupsInstalledVersionsAndUpgradeState()
        {
            // Alpha 1.0.0 is older than the 2.0.0 on the medium and Beta 1.6.0 is newer than its
            // 1.5.0, which gives the upgrade text for Alpha and the newer-installed flag for Beta
            // below.
            Installed("Alpha", "1.0.0");
            Installed("Beta", "1.6.0");
            // Common is installed from the medium's own package, so its setup version counts as
            // installed.
            Msiexec("/i \"" + Msi("Common") + "\" /qn");

            // With products installed, the first dialog is the maintenance selection; Start
            // cancels it, and Program.AppConfig stays filled for the checks below.
            Assert.IsType<FormMaintenanceSelection>(Start());

            var alpha = Product("Alpha");
            Assert.Equal("2.0.0", alpha.InstnewPackage.Single().ProductVersion.ToString());
            Assert.Equal("1.0.0", alpha.InstalledPackages.Single().ProductVersion.ToString());
            Assert.Equal(" (Check to upgrade existing version)", alpha.UpgradeStatusValueString());
            Assert.True(Product("Beta").NodeProp.ANewerVersionIsInstalled);
            Assert.False(Product("Beta").NodeProp.ThisIsAMajorUpdate);
            Assert.True(Product("Common").NodeProp.SetupVersionInstalled);
            // wixl built Wave with -a x64 and Language 1033, and this template is read from that
            // package.
            Assert.Equal("x64;1033", Product("Wave").InstnewPackage.Single().Template);
            // An x64 package is no setup for a 32-bit product; Gamma has none on the medium.
            Assert.Empty(Product("Delta").InstnewPackage);
            Assert.True(Product("Gamma").NodeProp.Disabled);
        }

        [Fact]
        public void SelectionFillsJobQueueAndStatusLine()
        {
            var status = new List<string>();
            List<string> description = null;
            var showAll = new List<bool>();
            // Each entry pairs the status label with the number of queued jobs at that moment, so
            // the label and the queue are checked against each other.
            void Status(FormApplicationsSelections f) => status.Add(Field<Label>(f, "StatusLabel").Text + " | " + Program.JobsInQueueQ.Count());
            // Ctrl pressed and let go alone, then a plain A; then Ctrl+A, which shows all groups.
            void Press(FormApplicationsSelections f, Keys first, Keys second, char pressed)
            {
                Call(f, "FormApplicationsSelections_KeyDown", f, new KeyEventArgs(first));
                Call(f, "FormApplicationsSelections_KeyDown", f, new KeyEventArgs(second));
                Call(f, "FormApplicationsSelections_KeyPress", f, new KeyPressEventArgs(pressed));
                // Read after each key sequence: a plain A after a lone Ctrl must leave show-all
                // off, and Ctrl+A must turn it on, which gives the expected false, true.
                showAll.Add(Program.AppConfig.ShowAllInstallingProductGroups);
            }

            Run(NoArguments,
                On<FormLicenseConfiguration>(f => Click(f, "buttonNext")),
                On<FormApplicationsSelections>(f =>
                {
                    Status(f);
                    Click(f, "buttonClearAll");
                }),
                On<FormApplicationsSelections>(f =>
                {
                    Status(f);
                    // Selecting Alpha and pressing space on the cleared selection queues it alone,
                    // which the third status entry shows as one job.
                    f.folderTreeD1.SelectedNode = Node(f.folderTreeD1.Nodes, "MELVENIX Software Alpha");
                    Call(f, "folderTreeD1_KeyPress", f.folderTreeD1, new KeyPressEventArgs(' '));
                    Status(f);
                    Click(f, "buttonSelectAll");
                }),
                On<FormApplicationsSelections>(f =>
                {
                    Status(f);
                    f.folderTreeD1.SelectedNode = Node(f.folderTreeD1.Nodes, "Hull Tools");
                    description = Lines(f);
                    Press(f, Keys.ControlKey | Keys.Control, Keys.A, 'a');
                    Press(f, Keys.ControlKey | Keys.Control, Keys.A | Keys.Control, '\u0001');
                    Click(f, "buttonCancel");
                }));

            // The starting count of four matches the products with a package usable on the medium:
            // Alpha, Beta, Common and Wave.
            Assert.Equal(new[]
            {
                "Status: 4 applications are selected for install/upgrade | 4",
                "Status: No application is selected for install/upgrade | 0",
                "Status: 1 application is selected for install/upgrade | 1",
                "Status: 4 applications are selected for install/upgrade | 4"
            }, status);
            Assert.Contains("About Hull Tools.", description);
            // The group description lists its member products with the medium's versions; Wave
            // belongs only to the Waves group, so it must not appear.
            Assert.Contains(description, l => l.StartsWith("\tAlpha 2.0.0 ("));
            Assert.Contains(description, l => l.StartsWith("\tBeta 1.5.0 ("));
            Assert.DoesNotContain(description, l => l.Contains("Wave"));
            Assert.Equal(new[] { false, true }, showAll);
        }

        [Fact]
        public void ReadyToInstallRunsJobsThroughMsiexecAndReportsFailedSetup()
        {
            // msiexec cannot record Beta where a folder holds its place, so Beta's setup fails.
            Directory.CreateDirectory(Path.Combine(Store, ProductCode("Beta") + ".txt"));
            string status = null;
            string[] nodes = null;
            FormReadyToInstall form = null;

            var exitCode = Run(NoArguments,
                On<FormLicenseConfiguration>(f => Click(f, "buttonNext")),
                On<FormApplicationsSelections>(f => Click(f, "buttonNext")),
                On<FormReadyToInstall>(f => Click(f, "buttonStartAction")),
                Until<FormReadyToInstall>(f => f.buttonStartAction.Text == "Finish"),
                On<FormReadyToInstall>(f =>
                {
                    status = f.textBoxStatusInstall.Text;
                    nodes = Field<TreeView>(f, "bufferedTreeViewProductsToInstallStatus").Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
                    form = f;
                    Click(f, "buttonStartAction");
                }));

            // Exit code 1 reports the failed Beta setup, while the other three products still
            // install.
            Assert.Equal(1, exitCode);
            Assert.Equal("Status: Successfully installed 3 applications. 1 setup failed. ", status);
            // Finish only closes: it starts no new run.
            Assert.Equal(status, form.textBoxStatusInstall.Text);
            // A failed job keeps its node, with msiexec's return code in its text.
            Assert.Contains(nodes, n => n.StartsWith("Beta, Installation failed, return code: "));
            // Jobs run by category, then in the order of the product data.
            Assert.Equal(new[] { "Alpha", "Beta", "Wave", "Common" }, nodes.Select(n => n.Split(',')[0]));
            Assert.True(IsInstalled("Alpha") && IsInstalled("Common") && IsInstalled("Wave"));
            Assert.False(IsInstalled("Beta"));
        }

        [Fact]
        public void UninstallRemovesCheckedProducts()
        {
            // Both products are installed through msiexec, so the store holds the codes read from
            // their own packages.
            Msiexec("/i \"" + Msi("Alpha") + "\" /qn");
            Msiexec("/i \"" + Msi("Common") + "\" /qn");
            string status = null;
            FormUninstall form = null;

            var exitCode = Run(NoArguments,
                On<FormMaintenanceSelection>(f =>
                {
                    // Choosing uninstall leads to FormUninstall, which lists the installed
                    // products as checkable nodes.
                    Field<RadioButton>(f, "radioButtonUninstall").Checked = true;
                    Click(f, "buttonNext");
                }),
                On<FormUninstall>(f =>
                {
                    foreach (TreeNode node in f.treeViewInstalledApps.Nodes)
                    {
                        node.Checked = true;
                    }
                    Click(f, "buttonNext");
                }),
                Until<FormUninstall>(f => Field<Button>(f, "buttonNext").Text == "Finish"),
                On<FormUninstall>(f =>
                {
                    status = f.labelMessage.Text;
                    form = f;
                    Click(f, "buttonNext");
                }));

            // Exit code 0 and the count of two show that both uninstalls succeeded.
            Assert.Equal(0, exitCode);
            Assert.Equal("Status: Successfully uninstalled 2 applications", status);
            // Finish only closes: it starts no new run.
            Assert.Equal(status, form.labelMessage.Text);
            Assert.False(IsInstalled("Alpha") || IsInstalled("Common"));
        }

        [Fact]
        public void SilentInstallOfNamedGroupAndUnknownName()
        {
            // An unknown name fails the silent run with exit code 1 and writes the known group
            // short names to Output.
            Assert.Equal(1, Run(new[] { "SILENT_INSTALL", "INSTALL_APPLICATION_OR_GROUP=NoSuchApp" }));
            Assert.Contains("Product does not exist: NoSuchApp", Output.ToString());
            Assert.Contains("Groups on this medium: HullTools, Waves", Output.ToString());

            // Reset clears Output, the store and Program's queue, so the second run is checked
            // only on its own output and installs.
            Reset();
            // The HullTools group installs its three products and nothing from the Waves group.
            Assert.Equal(0, Run(new[] { "SILENT_INSTALL", "INSTALL_APPLICATION_OR_GROUP=HullTools" }));
            Assert.Contains("Summary: Successfully installed 3 applications", Output.ToString());
            Assert.True(IsInstalled("Alpha") && IsInstalled("Beta") && IsInstalled("Common"));
            Assert.False(IsInstalled("Wave"));
        }

        [Fact]
        public void DestinationFoldersClashIsRefusedAndSavedFoldersAreReadBack()
        {
            string[] folders = { Path.Combine(Root, "x32"), Path.Combine(Root, "x64"), Path.Combine(Root, "ws") };
            // Maps 0, 1 and 2 to the 32-bit, 64-bit and workspace folder boxes.
            TextBox Box(Form f, int i) => Field<TextBox>(f, new[] { "textBoxFolder32Bits", "textBoxFolder64Bits", "textBoxWorkspaceFolder" }[i]);
            // A file where the settings folder goes makes a save fail.
            var settings = Path.Combine(Root, "xdg");

            Run(NoArguments,
                On<FormLicenseConfiguration>(f =>
                {
                    Box(f, 0).Text = folders[0];
                    // The same folder for 32 and 64 bits makes Next refuse with the first message
                    // box, which Run's timer closes and keeps in Messages.
                    Box(f, 1).Text = folders[0];
                    Click(f, "buttonNext");
                }),
                Until<FormLicenseConfiguration>(f => Messages.Count == 1),
                On<FormLicenseConfiguration>(f =>
                {
                    Box(f, 1).Text = folders[1];
                    // The dialog still moves on to the selection dialog after the save fails, as
                    // the next step expects.
                    Directory.Delete(settings);
                    File.WriteAllText(settings, "");
                    Click(f, "buttonNext");
                }),
                On<FormApplicationsSelections>(f =>
                {
                    // Putting the folder back before going back lets the save on the following
                    // Next succeed.
                    File.Delete(settings);
                    Directory.CreateDirectory(settings);
                    Click(f, "buttonBack");
                }),
                On<FormLicenseConfiguration>(f =>
                {
                    Box(f, 2).Text = folders[2];
                    Click(f, "buttonNext");
                }),
                On<FormApplicationsSelections>(f => Click(f, "buttonCancel")));
            Assert.Equal(2, Messages.Count);
            Assert.Equal("You cannot use the same folder for 32 and 64 bits applications", Messages[0]);

            string[] shown = null;
            // A second run starts from the saved settings, so its license dialog must show the
            // three folders from the last successful Next.
            Run(NoArguments, On<FormLicenseConfiguration>(f =>
            {
                shown = new[] { Box(f, 0).Text, Box(f, 1).Text, Box(f, 2).Text };
                Click(f, "buttonCancel");
            }));
            Assert.Equal(folders, shown);
        }

        [Fact]
        public void PackageContentsAreShownFromPackageContentsFile()
        {
            string info = null;
            var color = Color.Empty;
            List<string> lines = null;

            Run(NoArguments,
                On<FormLicenseConfiguration>(f => Click(f, "buttonNext")),
                On<FormApplicationsSelections>(f =>
                {
                    info = Field<TextBox>(f, "textBoxPackageInfo").Text;
                    color = Field<Button>(f, "buttonShowPackageContents").ForeColor;
                    Click(f, "buttonShowPackageContents");
                }),
                On<FormApplicationsSelections>(f =>
                {
                    lines = Lines(f);
                    Click(f, "buttonCancel");
                }));

            // The creation date from PackageContents.xml is shown in the long date format of the
            // current culture.
            Assert.Equal("Package creation date: " + new DateTime(2026, 1, 2).ToLongDateString(), info);
            // Red: the package holds a D-version and an application in acceptance.
            Assert.Equal(Color.Red, color);
            // Each included product is listed with its version, with a D-version note and its
            // status when dorVversion is D, and with the status in parentheses when it is not
            // Release.
            Assert.Contains("Package: 'Test medium 7'", lines);
            Assert.Contains("\tMELVENIX Software Alpha, 2.0.0", lines);
            Assert.Contains("\tMELVENIX Software Wave, 3.0.0, D-version (Release)", lines);
            Assert.Contains("\tMELVENIX Software Beta, 1.5.0 (InAcceptance)", lines);
        }
    }
}
