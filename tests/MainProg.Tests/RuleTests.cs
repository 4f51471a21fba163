/*
 * Xunit theories check product rules after Start() loads the test medium: version comparison,
 * upgrade flags, tree node icons and check states, install summaries, exit-code handling, registry
 * conditions, disk space and text wrapping. Each test sets up product state in one of two ways:
 * Installed registers an installed version before Start, or Set forces node flags on a loaded
 * product after it. The tests share static state on Program, such as JobsInQueueQ and AppConfig.
 * So each queue test clears the queue before adding its own jobs. RegistryCondition writes a key
 * under the current user and deletes it again in a finally block.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.Win32;
using Xunit;
using static MainProg.Tests.Medium;

namespace MainProg.Tests
{
    /// <summary>
    /// The rules the jobs rest on, on the products of the test medium after a start.
    /// </summary>
    public class RuleTests : InstallerTest
    {
        /// <summary>
        /// Sets the product's node state from flag names; NoSetup drops its setup, Installed adds an
        /// installed version.
        /// </summary>
        private static void Set(InstallPackages product, string flags)
        {
            // The node state is initialized before any flag is applied, so the listed flags are
            // set on top of that initial state.
            product.NodeProp.InitializeNodeProp(product.productName);
            // RemoveEmptyEntries makes an empty flag string apply nothing, which the "" rows of
            // the icon tests need; repeated spaces are also ignored.
            foreach (var flag in flags.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Any other name is looked up as a private instance field of NodePropProduct and
                // set to true. A misspelled name makes GetField return null, and the SetValue call
                // then throws, failing the test.
                if (flag == "NoSetup") product.InstnewPackage.Clear();
                else if (flag == "Installed") product.InstalledPackages.Add(new InstallPackage(product));
                else typeof(NodePropProduct).GetField(flag, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(product.NodeProp, true);
            }
        }

        /// <summary>
        /// The job in work of a ready-to-install dialog that installs Alpha.
        /// </summary>
        private static JobItemInWork AlphaJob(FormReadyToInstall form)
        {
            // The queue is emptied with the same argument JobQueueSummary passes for installs, so
            // afterwards it holds only Alpha's job.
            Program.JobsInQueueQ.Clear(true);
            // ProductIndex is Alpha's position in MelvenixInstPkgs, so the job refers to the same
            // package that Product("Alpha") returns.
            Program.JobsInQueueQ.AddInstallProduct(new Utils.JobInQueue { ProductIndex = Program.AppConfig.MelvenixInstPkgs.IndexOf(Product("Alpha")) });
            // The job item is stored on the form's ThreadDel and also returned, so the test reads
            // the result that ThreadDel writes into this same object.
            return form.ThreadDel.JobItemInWork = new JobItemInWork(Program.JobsInQueueQ.FirstInQueue);
        }

        /// <summary>
        /// Parts compare as numbers, not text: "1.9.3" against "1.10.0" gives 9 &lt; 10, so the
        /// sign is -1, and that change counts as a major upgrade. In the first row the missing
        /// fourth part makes the versions equal.
        /// </summary>
        [Theory]
        [InlineData("1.2.3", "1.2.3.9", 0, false)] // a missing revision leaves revisions out
        [InlineData("1.2.3.5", "1.2.3.4", 1, false)]
        [InlineData("1.9.3", "1.10.0", -1, true)]
        public void VersionComparison(string version, string other, int sign, bool majorUpgrade)
        {
            var v = new InstallPackage.ProductVersion_3(version);
            Assert.Equal(sign, Math.Sign(v.CompareTo(new InstallPackage.ProductVersion_3(other))));
            Assert.Equal(majorUpgrade, v.VersionMajorUpgradeComparedTo(new InstallPackage.ProductVersion_3(other)));
        }

        /// <summary>
        /// The flags column lists every flag expected true; any of the six names checked below that
        /// is not listed must be false. The product code is passed only for the rebuilt-package
        /// row.
        /// </summary>
        [Theory]
        [InlineData("Alpha", "3.0.0", false, "ANewerVersionIsInstalled")]
        [InlineData("Alpha", "2.0.0", true, "ProductMinorUpgrade ProductMinorUpgradeSameRevision")] // rebuilt package
        [InlineData("Beta", "1.4.0", false, "ThisIsAMajorUpdate")]
        [InlineData("Beta", "1.5.0.1", false, "ThisMajorMinorBuildVersionIsInstalled ProductMinorUpgrade")]
        public void UpgradeStatus(string product, string installed, bool sameProductCode, string flags)
        {
            Installed(product, installed, sameProductCode ? ProductCode(product) : null);
            Start();
            foreach (var flag in new[] { "ThisIsAMajorUpdate", "ANewerVersionIsInstalled", "ProductMinorUpgrade", "ProductMinorUpgradeSameRevision",
                                         "ThisMajorMinorBuildVersionIsInstalled", "SetupVersionInstalled" })
            {
                // Each flag is read by field name from NodeProp, and the flag name is the
                // assertion message, so a failure names the flag.
                Assert.True(flags.Split(' ').Contains(flag) == Field<bool>(Product(product).NodeProp, flag), flag);
            }
        }

        /// <summary>
        /// The rows show a leading "melvenix  SOFTWARE " being dropped regardless of case and of
        /// the double space, while a name with "Tools" after the prefix stays whole.
        /// </summary>
        [Theory]
        [InlineData("melvenix  SOFTWARE Alpha Pro", "Alpha Pro")]
        [InlineData("MELVENIX Tools Alpha", "MELVENIX Tools Alpha")]
        [InlineData("Alpha", "Alpha")]
        public void ProductNameShortening(string name, string shortName)
        {
            Assert.Equal(shortName, InstallPackage.GetProductNameExMelvenixSoftware(name));
        }

        /// <summary>
        /// The icon column is the name of the enum value returned by GetProductIconIndex. For
        /// example, a newer installed version with Checked still counts for installation, but a
        /// select-all leaves it unchecked.
        /// </summary>
        [Theory]
        [InlineData("SetupVersionInstalled Checked", "CheckedBlue", false, true)]
        [InlineData("ANewerVersionIsInstalled Checked", "CheckedBlack", true, false)]
        [InlineData("ANewerVersionIsInstalled", "CheckedBlueViolet", false, false)]
        [InlineData("Disabled", "UncheckedRed", false, false)]
        [InlineData("Checked", "CheckedBlack", true, true)]
        [InlineData("ThisIsAMajorUpdate", "CheckPartly", false, true)]
        [InlineData("Installed ProductMinorUpgrade", "CheckedBluePartly", false, true)]
        [InlineData("Installed", "CheckedBluePartly", false, false)]
        [InlineData("", "Unchecked", false, true)]
        public void ProductNodeIconAndState(string flags, string icon, bool forInstallation, bool checkedBySelectAll)
        {
            Start();
            var alpha = Product("Alpha");
            Set(alpha, flags);
            Assert.Equal(icon, alpha.NodeProp.GetProductIconIndex().ToString());
            Assert.Equal(forInstallation, alpha.NodeProp.CheckedForInstallation());
            // The two true arguments act as the select-all that the last column is named after.
            alpha.NodeProp.SetNewState(true, true);
            Assert.Equal(checkedBySelectAll, alpha.NodeProp.Checked);
        }

        /// <summary>
        /// The group icon follows the combined Alpha and Beta states: one checked and one unchecked
        /// gives CheckPartly, and a checked Alpha with a Beta lacking its setup gives
        /// CheckPartlyRed.
        /// </summary>
        [Theory]
        [InlineData("", "", "Unchecked")]
        [InlineData("Checked", "", "CheckPartly")]
        [InlineData("Checked", "Checked", "CheckedBlue")]
        [InlineData("Installed SetupVersionInstalled", "", "UncheckPartly")]
        [InlineData("Installed SetupVersionInstalled", "Installed SetupVersionInstalled", "CheckedBlue")]
        [InlineData("Checked", "NoSetup", "CheckPartlyRed")]
        public void GroupNodeIcon(string alphaFlags, string betaFlags, string icon)
        {
            Start();
            Set(Product("Alpha"), alphaFlags);
            Set(Product("Beta"), betaFlags);
            // The group is built only after both products are set, and its StateImageIndex is read
            // once as a NodeiconIndex name.
            var group = new ProductGroupNode("Hull Tools", "HullTools", "", Utils.EnumProductCategory.DnvsApp, "", false);
            Assert.Equal(icon, ((NodeiconIndex)group.StateImageIndex).ToString());
        }

        /// <summary>
        /// Each token is an InstallAction name, optionally followed by ":failed" to mark that job's
        /// setup as failed.
        /// </summary>
        [Theory]
        [InlineData(false, "", "Status: No products were installed or upgraded")]
        [InlineData(false, "Install Install", "Status: Successfully installed 2 applications")]
        [InlineData(false, "Install Upgrade Install:failed", "Status: Successfully installed 2 applications and upgraded 1 application. 1 setup failed. ")]
        [InlineData(false, "Upgrade Downgrade Install:failed", "Status: Successfully installed 2 applications, upgraded 1 application and downgraded 1 application. 1 setup failed. ")]
        [InlineData(true, "Uninstall Uninstall", "Status: Successfully uninstalled 2 applications")]
        [InlineData(true, "Uninstall Uninstall:failed Uninstall:failed", "Status: Successfully uninstalled 1 application. 2 setups failed. ")]
        public void JobQueueSummary(bool uninstall, string jobs, string summary)
        {
            Start();
            using (var form = uninstall ? (Form)new FormUninstall() : new FormReadyToInstall())
            {
                var list = jobs.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                // The Clear argument follows the form type: true for installs, false for
                // uninstalls.
                Program.JobsInQueueQ.Clear(!uninstall);
                for (var i = 0; i < list.Length; i++)
                {
                    var action = (JobItemInWork.InstallAction)Enum.Parse(typeof(JobItemInWork.InstallAction), list[i].Split(':')[0]);
                    // ProductIndex is only the token's position, since the summary reads the
                    // actions and outcomes.
                    Program.JobsInQueueQ.AddInstallProduct(new Utils.JobInQueue { ProductIndex = i, InstallAction = action });
                }
                // Each token reads FirstInQueue, which must not be null, and then records that
                // job's outcome. For "Uninstall Uninstall:failed Uninstall:failed" this gives one
                // success and two failures.
                foreach (var job in list)
                {
                    Assert.NotNull(Program.JobsInQueueQ.FirstInQueue);
                    Program.JobsInQueueQ.setLastJobSuccess = !job.EndsWith(":failed");
                }
                // The summary is read from the label on FormUninstall and from the status text box
                // on FormReadyToInstall.
                Call(form, "GetInstallSummary");
                Assert.Equal(summary, uninstall ? ((FormUninstall)form).labelMessage.Text : ((FormReadyToInstall)form).textBoxStatusInstall.Text);
            }
        }

        /// <summary>
        /// These are standard Windows Installer codes: 3010 and 1641 are successes that need a
        /// reboot, 1602 is a user cancel that breaks the install loop, and 1603 is a failure whose
        /// code appears in the result text.
        /// </summary>
        [Theory]
        [InlineData(0, true, false, "")]
        [InlineData(3010, true, true, "")]
        [InlineData(1641, true, true, "")]
        [InlineData(1602, false, false, "installation canceled by user")]
        [InlineData(1603, false, false, "Installation failed, return code: 1603")]
        public void ProcessExitStatus(int exitCode, bool success, bool reboot, string result)
        {
            Start();
            using (var form = new FormReadyToInstall())
            {
                var job = AlphaJob(form);
                form.ThreadDel.GetProcessExitStatus(exitCode, true, true);
                Assert.Equal(!success, Program.JobsInQueueQ.AnyErrorsInProcessedJobs);
                Assert.Equal(!success, Program.BAnyInstallerErrors);
                Assert.Equal(reboot, Program.ErrorSuccessRebootRequired);
                Assert.Equal(exitCode == 1602, form.ThreadDel.BreakInstallLoop);
                Assert.Equal(result, job.JobActionResultString);
            }
        }

        /// <summary>
        /// The condition becomes the last segment of the registry path, and the values are Number
        /// as a DWORD of 5 and Text as "yes". So &gt;="5" holds, &lt;"5" fails, a non-numeric "x"
        /// fails, and a missing value fails.
        /// </summary>
        [Theory]
        [InlineData(@"Number>=""5""", true)]
        [InlineData(@"Number<""5""", false)]
        [InlineData(@"Number=""x""", false)]
        [InlineData(@"Text=""YES""", true)] // text values are only compared for equality, ignoring case
        [InlineData(@"Missing>=""1""", false)]
        public void RegistryCondition(string condition, bool installed)
        {
            // The key is deleted in the finally block even when an assertion throws, so later runs
            // start without it.
            const string key = @"Software\MELVENIX-Tests";
            Start();
            using (var values = Registry.CurrentUser.CreateSubKey(key))
            {
                values.SetValue("Number", 5, RegistryValueKind.DWord);
                values.SetValue("Text", "yes");
            }
            try
            {
                var product = new InstallPackages("{5A1E0000-0000-4000-8000-999999999999}", "MELVENIX Software Registry", "", "", false, false,
                    InstallPackages.prod64bitsProp._32bits, Utils.EnumProductCategory.Redist, "", "", "", @"HKEY_CURRENT_USER\" + key + @"\" + condition,
                    false, false, null, new InstallerLogEventHandler());
                Assert.Equal(installed, product.IsInstalledUsingRegistryCondition);
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(key);
            }
        }

        /// <summary>
        /// With an empty installdir the medium's Root is checked instead, and it is expected to
        /// have enough space.
        /// </summary>
        [Theory]
        [InlineData("/proc/melvenix", true)] // the proc file system has no free space
        [InlineData("", false)]
        public void DiskSpaceCheck(string installdir, bool outOfSpace)
        {
            Start();
            using (var form = new FormReadyToInstall())
            {
                // Only the last ProcessStartInfo of Alpha's setup commands is checked.
                var install = AlphaJob(form).SetupCommands.ProcessStartInfo.Last();
                Assert.Equal(outOfSpace, workProsess.IsOutOfDiskSpace(install, installdir.Length > 0 ? installdir : Root));
            }
        }

        [Fact]
        public void TextWrapping()
        {
            using (var font = new Font(FontFamily.GenericSansSerif, 8.25f))
            {
                // The width fits five words, so the longer first paragraph must wrap onto several
                // lines.
                var width = TextRenderer.MeasureText("one two three four five", font).Width;
                var text = "\tone two three four five six seven eight nine ten (these words stay together) eleven\nshort";
                var lines = Utils.WrapTextList(text, width, font).ToList();

                // Splitting on a null separator splits on any whitespace, so this checks that
                // every word survives in order, whatever tabs or newlines were changed.
                Assert.Equal(text.Split((char[])null, StringSplitOptions.RemoveEmptyEntries), string.Join(" ", lines).Split((char[])null, StringSplitOptions.RemoveEmptyEntries));
                Assert.True(lines.Count > 4);
                Assert.StartsWith("\tone ", lines[0]);
                // A parenthesized group stays on one line, starts with a tab, and may exceed the
                // width, which is why the width check skips lines containing "(".
                Assert.Contains(lines, l => l.StartsWith("\t(these words stay together)"));
                Assert.Equal("short", lines.Last());
                Assert.All(lines.Where(l => !l.Contains("(")), l => Assert.True(TextRenderer.MeasureText(l, font).Width <= width, l));
            }
        }
    }
}
