/*
 * Models one installable product for the setup front end. It collects the setups found on the
 * installation media for that product, either MSI files read through the Windows Installer COM
 * objects or plain executables, and compares them with the packages already installed.
 * AddNewInstallPackage fills InstnewPackage, and this class only reads InstalledPackages after
 * creating it. GetUpgradeStatus must run before NodeColor and UpgradeStatusValueString, because it
 * sets the NodeProp flags those two read. SetupCommands and UninstallCommands turn the same data
 * into ordered msiexec or executable start entries, and instances sort by product name.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using MessageBox = System.Windows.Forms.MessageBox;
using WindowsInstaller;

namespace MainProg
{
    /// <summary>
    /// One product entry. The constructor checks the shared AppConfig product list for a duplicate
    /// name or upgrade code, and it holds the media setups, installed versions and tree-node state
    /// for that product.
    /// </summary>
    [Localizable(false)]
    public class InstallPackages : IComparable<InstallPackages>
    {
        #region set by Constructor: InstallPackages

        /// <summary>
        /// Receives the error text when AddNewInstallPackage meets a second, different MSI for the
        /// same product.
        /// </summary>
        private readonly LogEventHandler logEventHandler;
        /// <summary>
        /// Selects between the two comparison branches in GetUpgradeStatus and SetupCommands. When
        /// true, only installed packages that share the product code but differ in package code are
        /// uninstalled first. When false and no setup exe is set, every installed package with
        /// another package code is uninstalled first.
        /// </summary>
        internal readonly bool UniqueProductCodeInEachVersion;
        internal readonly Utils.EnumProductCategory ProdCategory;
        /// <summary>
        /// Setups found on the media for this product. The MSI path of AddNewInstallPackage refuses
        /// a second file, and get_productVersionInThisSetup and SetupCommands throw when more than
        /// one is held.
        /// </summary>
        internal readonly List<InstallPackage> InstnewPackage;
        /// <summary>
        /// Versions already on the machine. They are compared with InstnewPackage by package code,
        /// product code and version.
        /// </summary>
        internal List<InstallPackage> InstalledPackages;

        /// <summary>
        /// Backing field; assign through SetupExeFilePath so that SetupExeFileVersion is refreshed.
        /// </summary>
        private string _setupExeFilePath;
        /// <summary>
        /// Null when the exe file does not exist. It is left unchanged when an empty path is
        /// assigned.
        /// </summary>
        internal Version SetupExeFileVersion;
        private readonly string SetupExeFileArguments;

        internal readonly string InstallFileCondition;
        /// <summary>
        /// Holds a registry name, operator characters from &lt; = &gt; and the expected value,
        /// optionally quoted. It is parsed by GetsRegistryValueCompareValue,
        /// SetupRegistryInstalledValue and IsInstalledUsingRegistryCondition, which call methods on
        /// it and so need it non-null.
        /// </summary>
        internal readonly string InstallRegistryCondition;

        /// <summary>
        /// Read by UpgradeStatusValueString and by the setup-exe-name test at the end of
        /// GetUpgradeStatus, where true marks the setup version as installed.
        /// </summary>
        internal bool InstallFileConditionState;

        // ReSharper disable once InconsistentNaming :)
        internal readonly bool usesWorkspaceFolder;
        #endregion set by Constructor: InstallPackages

        // Command argument: -setup productguid
        internal bool ProductIsSeletecdInCommandArgument;




        /// <summary>
        /// Created in the constructor with a back reference to this product. GetUpgradeStatus sets
        /// its flags, and NodeColor and UpgradeStatusValueString read them.
        /// </summary>
        internal readonly NodePropProduct NodeProp;

        internal string upgradeCode { get; private set; }
        /// <summary>
        /// Case-insensitive match, so upgrade-code text that differs only in letter case from the
        /// code Program maps for the selection still counts as equal.
        /// </summary>
        internal bool SelectPackageIs(Program.SelectPackage comapreWith)
        {
            return upgradeCode.Equals(Program.GetProductUpgradeCode(comapreWith), StringComparison.InvariantCultureIgnoreCase);
        }

        internal string productName { get; private set; }
        internal Version ProductVersionOverride { get; set; }
        /// <summary>
        /// Both names pass through the same helper before a case-insensitive compare, so that
        /// helper decides which parts of a name are ignored.
        /// </summary>
        internal bool productNameIs(string otherProductName)
        {
            return string.Compare(InstallPackage.GetProductNameExMelvenixSoftware(productName)
                                , InstallPackage.GetProductNameExMelvenixSoftware(otherProductName), true) == 0;
        }

        /// <summary>
        /// Name of the same product built for the other platform. The constructor stores "" on a
        /// 32-bit OS, which makes GetUpgradeStatus skip the twin lookup there.
        /// </summary>
        internal string ProductNamePlatformTwin { get; private set; }
        /// <summary>
        /// Looked up in the preselected list on every read, so later changes to that list show
        /// through.
        /// </summary>
        internal bool IsPreselected { get { return Program.AppConfig.PreselectedProducts.Contains(productName); } }
        internal bool IsPreselectedAndUseDefaultInheritCheck
        {
            get { return Program.AppConfig.PreselectedProducts.UseDefaultInheritCheck(productName); }
        }

        internal string ProductDescription { get; set; }


        /// <summary>
        /// _32bitsExistIn64bits clears the node's default inherit check on a 64-bit OS. _64bitsOnly
        /// selects the 64-bit install root and disables the node on a 32-bit OS. An MSI whose
        /// template lists x64 is rejected unless the product is _64bitsOnly.
        /// </summary>
        internal enum prod64bitsProp { _32bits, _32bitsOnly, _64bitsOnly, _32bitsExistIn64bits }
        internal prod64bitsProp Product64BitsProp { get; private set; }
        internal bool ProductNameContainsVersion { get; private set; }

        /// <summary>
        /// When not empty, UpgradeStatusValueString shows this text on its own tab-indented line
        /// for exe-based products that no earlier branch matched.
        /// </summary>
        internal string SetupExeFileInstallMessage = "";
        
        
        /// <summary>
        /// Returns the text after the last operator character, with quotes trimmed from both ends.
        /// Example: Key\Name&gt;="5" splits into Key\Name, an empty piece and "5" in quotes, giving
        /// 5. It returns "" when no operator is present.
        /// </summary>
        internal string SetupRegistryInstalledValue
        {
            get
            {
                if (GetsRegistryValueCompareValue == RegistryValueCompareValue.None) { return ""; }
                // Splitting on each operator character separately leaves an empty piece between
                // the two characters of >= or <=; only the last piece is used.
                var conditionItems = InstallRegistryCondition.Split(installRegistryConditions.ToArray());
                return conditionItems[conditionItems.Length - 1].Trim('"');
            }
        }

        /// <summary>
        /// The setter also reads the file version. An empty path skips that read, and a null value
        /// throws on Length.
        /// </summary>
        internal string SetupExeFilePath
        {
            get { return _setupExeFilePath; }
            set
            {
                _setupExeFilePath = value;
                if (_setupExeFilePath.Length == 0) return;
                SetupExeFileVersion = GetExeFileVersion(value);
            }
        }

        /// <summary>
        /// Returns null for a missing file. Otherwise it builds a four-part version from the
        /// file-version fields; for example parts 2, 1, 0 and 7 give 2.1.0.7.
        /// </summary>
        internal static Version GetExeFileVersion(string exeFilePath)
        {
            if (!new FileInfo(exeFilePath).Exists) { return null; }
            var versionInfo = FileVersionInfo.GetVersionInfo(exeFilePath);
            return new Version(versionInfo.FileMajorPart + "." + versionInfo.FileMinorPart + "." + versionInfo.FileBuildPart + "." + versionInfo.FilePrivatePart);
        }
        /// <summary>
        /// Operator characters recognised in InstallRegistryCondition.
        /// </summary>
        private readonly List<char> installRegistryConditions = new List<char>(new[] { '<', '=', '>' });
        /// <summary>
        /// Collects every operator character anywhere in the condition, including the name and
        /// value parts, and maps the set regardless of order. An = with &lt; gives Le, an = with
        /// &gt; gives Ge, and an = alone gives Eq. Without =, &lt; gives Lt and &gt; gives Gt. With
        /// no operator the result is None, so both &lt;= and =&lt; give Le.
        /// </summary>
        internal RegistryValueCompareValue GetsRegistryValueCompareValue
        {
            get
            {
                List<char> result = InstallRegistryCondition.ToCharArray().Where(compchar => installRegistryConditions.Contains(compchar)).ToList();
                if (result.Contains('='))
                {
                    if (result.Contains('<')) { return RegistryValueCompareValue.Le; }
                    if (result.Contains('>')) { return RegistryValueCompareValue.Ge; }
                    return RegistryValueCompareValue.Eq; 
                }
                if (result.Contains('<')) { return RegistryValueCompareValue.Lt; }
                if (result.Contains('>')) { return RegistryValueCompareValue.Gt; }
                return RegistryValueCompareValue.None; 
            }
        }

        /// <summary>
        /// None means no operator was found; the registry checks then report not installed.
        /// </summary>
        public enum RegistryValueCompareValue
        {
            Eq,
            Lt,
            Gt,
            Ge,
            Le,
            None
        }

        /// <summary>
        /// For a string registry value only equality is tested, case-insensitively under the
        /// current culture and whatever the operator is, and an empty expected value gives false.
        /// For an int value the expected text is converted and compared with the operator. Any
        /// other value type, or no value, gives false.
        /// </summary>
        internal bool IsInstalledUsingRegistryCondition
        {
            get
            {
                if (GetsRegistryValueCompareValue == RegistryValueCompareValue.None) { return false; }
                string [] conditionItems = InstallRegistryCondition.Split(installRegistryConditions.ToArray());
                // The first piece is everything before the first operator character. Quotes are
                // trimmed first and whitespace second, so a space inside the quotes survives the
                // quote trim and is then removed.
                string keyAndValueName = conditionItems[0].Trim('\"').Trim();
                var value = Utils.GetRegistryValueName(keyAndValueName);
                var valueTypeString = value as string;
                if (valueTypeString != null)
                {
                    if (SetupRegistryInstalledValue.Length <= 0) { return false; }
                    // An unequal string falls through to the int test, which fails for a string,
                    // so the result is false.
                    if (string.Compare(valueTypeString, SetupRegistryInstalledValue, StringComparison.CurrentCultureIgnoreCase) == 0) return true;
                }
                // ReSharper disable once CanBeReplacedWithTryCastAndCheckForNull
                if(value is int)
                {
                    // The value is already a boxed int, so Convert only unboxes it.
                    int valueDword = Convert.ToInt32(value);
                    int toCompareWith;
                    try
                    {
                        // Non-numeric text throws FormatException and out-of-range text throws
                        // OverflowException; both make the condition false.
                        toCompareWith = Convert.ToInt32(SetupRegistryInstalledValue);
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                    // None cannot reach this point because of the first check; every other
                    // operator returns from its case.
                    switch (GetsRegistryValueCompareValue)
                    {
                        case RegistryValueCompareValue.Eq:
                            return valueDword == toCompareWith;
                        case RegistryValueCompareValue.Ge:
                            return valueDword >= toCompareWith;
                        case RegistryValueCompareValue.Gt:
                            return valueDword > toCompareWith;
                        case RegistryValueCompareValue.Le:
                            return valueDword <= toCompareWith;
                        case RegistryValueCompareValue.Lt:
                            return valueDword < toCompareWith;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Returns the version of the single media setup, or null when there is none. With two or
        /// more setups it disables the node and throws; the exception text says the product will
        /// not be selectable.
        /// </summary>
        internal Version get_productVersionInThisSetup()
        {
            if (InstnewPackage.Count == 0) { return null; }
            if (InstnewPackage.Count > 1)
            {
                // Disabled is set before the throw, so the node stays disabled even when the
                // caller catches the exception.
                NodeProp.Disabled = true;
                throw new Exception("ERROR: More than one setup for product \"" + productName + "\" exists in installation media subfolders.\n\nIf you continue, this product will not be available for selection!");
            }
            // ReSharper disable once LoopCanBeConvertedToQuery
            foreach (var installPackage in InstnewPackage)
            {
                // Count is exactly one here, so the loop returns on its only pass.
                return installPackage.ProductVersion._ProductVersion;
            }
            return null;
        }


        /// <summary>
        /// Assigns every value first and only then checks the shared product list. A duplicate name
        /// shows a message box and returns early, leaving _defaultInheritCheck unset. A duplicate
        /// upgrade code throws. Both checks use exact, case-sensitive string ==.
        /// </summary>
        internal InstallPackages(string UpgradeCode
                               , string ProductName
                               , string ProductNamePlatformTwin
                               , string ProductDescription
                               , bool UniqueProductCodeInEachVersion
                               , bool ProductNameContainsVersion
                               , prod64bitsProp Prod64bitsProp
                               , Utils.EnumProductCategory prodCategory
                               , string SetupExeFilePath
                               , string SetupExeFileArguments
                               , string InstallFileCondition
                               , string InstallRegistryCondition
                               , bool UsesWorkspaceFolder
                               , bool IncludeAllFilesInSetupFilesFolder
                               , Version productVersionOverride
                               , LogEventHandler logEventHandler
                                )
        {
            this.ProductDescription = ProductDescription;
            this.upgradeCode = UpgradeCode;
            this.productName = ProductName;
            // The twin name is kept only on a 64-bit OS; elsewhere it is "", which the twin lookup
            // in GetUpgradeStatus tests for.
            this.ProductNamePlatformTwin = Program.Is64BitOperatingSystem ? ProductNamePlatformTwin :"";
            this.UniqueProductCodeInEachVersion = UniqueProductCodeInEachVersion;
            this.ProductNameContainsVersion = ProductNameContainsVersion;
            ProdCategory = prodCategory;
            Product64BitsProp = Prod64bitsProp;

            // Goes through the property so that SetupExeFileVersion is filled at construction; a
            // null argument throws here.
            this.SetupExeFilePath = SetupExeFilePath;
            this.SetupExeFileArguments = SetupExeFileArguments;
            this.InstallFileCondition = InstallFileCondition;
            this.InstallRegistryCondition = InstallRegistryCondition;
            usesWorkspaceFolder = UsesWorkspaceFolder;
            ProductVersionOverride = productVersionOverride;
            this.logEventHandler = logEventHandler;

            // No field initialisers exist, so these are still null at this point and the lists and
            // NodeProp are always created here.
            if (InstnewPackage == null)
                InstnewPackage = new List<InstallPackage>();
            if (InstalledPackages == null)
                InstalledPackages = new List<InstallPackage>();
            if (NodeProp == null)
                NodeProp = new NodePropProduct(this);

            InstallPackages tempTP = Program.AppConfig.MelvenixInstPkgs.Find(minT => minT.InstnewPackage != null && minT.productName == ProductName);

            if (tempTP != null)
            {
                MessageBox.Show("ProductName " + productName + " already exists");
                return;
            }
            InstallPackages existTP = Program.AppConfig.MelvenixInstPkgs.Find(minT => minT.InstnewPackage != null && minT.upgradeCode == UpgradeCode);

            if (existTP != null) throw new Exception("UpgradeCode " + UpgradeCode + " already exists");

            // Default inherit check is false only for a 32-bit product that also exists as 64-bit,
            // when running on a 64-bit OS; every other case gets true.
            if (Program.Is64BitOperatingSystem && this.Product64BitsProp == prod64bitsProp._32bitsExistIn64bits)
                NodeProp._defaultInheritCheck = false;
            else NodeProp._defaultInheritCheck = true;
        }


        /// <summary>
        /// Orders by product name with string.CompareTo, which is culture-sensitive; a null other
        /// throws.
        /// </summary>
        public int CompareTo(InstallPackages other)
        {
            return (productName.CompareTo(other.productName));
        }

        /// <summary>
        /// Returns true when the setup was added, or when the file is passed over: an MSI with no
        /// ProductCode, or the same MSI path again. Returns false for an x64 template on a product
        /// that is not _64bitsOnly, for a second, different MSI, or for a non-MSI file that does
        /// not exist. If the database fails to open, MsiGetProperty shows the error and returns "",
        /// so the file is passed over with true.
        /// </summary>
        internal bool AddNewInstallPackage(FileInfo setupFile, Version overrideVersion, string setupRegitryInstalledValue)
        {
            var pkg = new InstallPackage(this);
            if (setupFile.Name.EndsWith(".msi", StringComparison.InvariantCultureIgnoreCase))
            {
                using (var msiDb = new MsiDbOject(setupFile.FullName, MsiOpenDatabaseMode.msiOpenDatabaseModeReadOnly))
                {
                    string resultProductCode = MsiGetProperty(msiDb, "ProductCode");
                    if (resultProductCode == "") 
                        return true;
                    // Upper-cased before storing. Later matches against installed product codes
                    // use ordinal ==.
                    pkg.ProductCodeInThisSetup = resultProductCode.ToUpper();

                    pkg.ProductVersion = new InstallPackage.ProductVersion_3(MsiGetProperty(msiDb, "ProductVersion"));

                    pkg.ProductNameInThisSetup = MsiGetProperty(msiDb, "ProductName");

                    // Each call stores one summary property on pkg; Template, read below, comes
                    // from the second call.
                    pkg.MsiGetSummaryInfoProperty(msiDb.MsiDb, InstallPackage.SummaryInformationPropertyItem.Revision_number);
                    pkg.MsiGetSummaryInfoProperty(msiDb.MsiDb, InstallPackage.SummaryInformationPropertyItem.Template);

                    pkg.DetectUsing32BitsExcelInterop(msiDb.MsiDb);

                    // Template = x64 means 64 bits 
                    string[] templateItems = pkg.Template.Split(new[] { ';' });
                    // The MSI template is platform;language. For example x64;1033 yields the item
                    // x64 and is rejected unless the product is _64bitsOnly, while Intel;1033
                    // passes.
                    if (templateItems.Contains("x64") && Product64BitsProp != prod64bitsProp._64bitsOnly)
                    {
                        Program.writeToOutput.WriteLine("Product " + pkg.ProductNameInThisSetup + " has incorrect template: " + pkg.Template);
                        return false;
                    }
                    pkg.MsiSetupFilePath = setupFile.FullName;
                    if (setupFile.Directory != null) 
                        pkg.SetupFolderName = setupFile.Directory.FullName;

                    // With one MSI already held, the same path (ignoring case) is accepted without
                    // adding. A different path is logged as an error, turns off the argument
                    // description display and returns false.
                    if (InstnewPackage.Count == 1)
                    {
                        if(InstnewPackage[0].MsiSetupFilePath.Equals(pkg.MsiSetupFilePath,StringComparison.InvariantCultureIgnoreCase))
                        {
                            return true;
                        }
                        string msg = "\nYou can only have one version of each application setup in source media!" +
                          "\nProduct: " + productName +
                          "\nFirst setup file: \n" + InstnewPackage[0].MsiSetupFilePath +
                          "\nSecond setup file: \n" + pkg.MsiSetupFilePath;
                        logEventHandler.LogError("\n" + msg);
                        Program.commandArguments.DisplayArgumentsDescription = false;
                        return false;
                    }
                    // Only reached when the list held no setup.
                    InstnewPackage.Add(pkg);

                    return true;
                }
            }
            // Non-MSI setup: the file must exist, its version comes from the file-version fields,
            // and the override or registry value may then replace that version.
            if (File.Exists(setupFile.FullName))
            {
                // Not null because existence was checked above. ToString gives a.b.c.d, so the
                // first parse in getVersionFromString normally succeeds.
                string productVersion = GetExeFileVersion(setupFile.FullName).ToString();
                pkg.ProductVersion = new InstallPackage.ProductVersion_3(getVersionFromString(productVersion));

                if (overrideVersion != null)
                {
                    pkg.ProductVersion = new InstallPackage.ProductVersion_3(overrideVersion);
                    pkg.ProductNameInThisSetup = FileVersionInfo.GetVersionInfo(setupFile.FullName).ProductName.Trim() + " - " + productVersion;
                    if (!pkg.ProductNameContainsVersion) { (pkg.ProductNameInThisSetup) += " (" + overrideVersion + ")"; }
                }
                // Runs after the override block, so a non-empty registry value wins. It clears the
                // version and puts the registry value in the name instead.
                if(setupRegitryInstalledValue.Length > 0)
                {
                    pkg.ProductVersion = null;
                    pkg.ProductNameInThisSetup = FileVersionInfo.GetVersionInfo(setupFile.FullName).ProductName.Trim() + " - " + productVersion + " (" + setupRegitryInstalledValue + ")";
                }
                // The shared RedistributableFiles instance is created on first use.
                if (Program.redistributableFiles == null)
                {
                    Program.redistributableFiles = new RedistributableFiles();
                }
                bool overrideProductName = Program.redistributableFiles.OverrideProductName(setupFile);
                // A blank name, or a redistributable marked for override, falls back to the
                // configured product name.
                if (pkg.ProductNameInThisSetup.Trim().Length == 0 || overrideProductName)
                {
                    pkg.ProductNameInThisSetup = productName;
                }
                if (setupFile.Directory != null) 
                    pkg.SetupFolderName = setupFile.Directory.FullName;
                InstnewPackage.Add(pkg);
            }
            else
                return false;
            return true;
        }
        /// <summary>
        /// Tries the whole string, then the first space-separated token, then gives null. For
        /// example 1.2.3 beta gives 1.2.3, and beta gives null.
        /// </summary>
        private static Version getVersionFromString(string strVersion)
        {
            try
            {
                return new Version(strVersion);
            }
            catch
            {
                try
                {
                    return new Version(strVersion.Split(new[] { ' ' })[0]);
                }
                catch
                {
                    return null;
                }
            }
        }

        /// <summary>
        /// Processes to run in list order, plus the action label for the job.
        /// </summary>
        internal class JobStartInfo
        {
            internal JobItemInWork.InstallAction InstallAction { get; set; }
            internal List<ProcessStartInfo> ProcessStartInfo { get; set; }

            /// <summary>
            /// Starts as Unknown with an empty list. The exe branch of SetupCommands may add
            /// nothing, leaving it Unknown.
            /// </summary>
            public JobStartInfo()
            {
                ProcessStartInfo = new List<ProcessStartInfo>();
                InstallAction = JobItemInWork.InstallAction.Unknown;
            }

            internal void MinorUpgradeOrDowngrade(Version firstVersion, Version lastVersion)
            {
                if (firstVersion == null)
                {
                    InstallAction = JobItemInWork.InstallAction.Install; 
                    return;
                }
                InstallAction = (firstVersion.CompareTo(lastVersion) <= 0) 
                    ? JobItemInWork.InstallAction.Upgrade 
                    : JobItemInWork.InstallAction.Downgrade;
            }
        }

        /// <summary>
        /// Requires exactly one media setup and throws otherwise. The loop body therefore returns
        /// on its only pass, and removal entries are always queued before the install entry.
        /// </summary>
        internal JobStartInfo SetupCommands()
        {
            var startInfo = new JobStartInfo();
            Version versionUpgradeFrom = null;
            if (InstnewPackage == null) 
                throw new Exception("No setup exists!");
            if (InstnewPackage.Count == 0) 
                throw new Exception("No setup exists!");
            if (InstnewPackage.Count > 1)
                throw new Exception("More than on setup exists!");

            foreach (var installPkgCurrent in InstnewPackage)
            {
                // Queues removal only for installed packages with the same product code and a
                // different package code. versionUpgradeFrom ends up holding the version of the
                // last such package.
                if (UniqueProductCodeInEachVersion)
                {
                    foreach (var installedPkgCurrent in InstalledPackages)
                    {
                        // Accumulate info for minor update (earlier upgrade)
                        if (installedPkgCurrent.PackageCodeInThisSetup != installPkgCurrent.PackageCodeInThisSetup
                            && installedPkgCurrent.ProductCodeInThisSetup == installPkgCurrent.ProductCodeInThisSetup)
                        {
                            // Uninstall
                            var pUninstall = GetMsiCommandObj(installPkgCurrent);
                            versionUpgradeFrom = installedPkgCurrent.ProductVersion._ProductVersion;
                            // msiexec /x removes by product code, and /qn runs it with no user
                            // interface.
                            pUninstall.Arguments = "/x \"" + installedPkgCurrent.ProductCodeInThisSetup + "\" /qn";
                            startInfo.ProcessStartInfo.Add(pUninstall);
                        }
                    }
                    // Install
                    var pInstall = GetMsiCommandObj(installPkgCurrent);
                    // The install entry combines the MSI path, the INSTALLDIR property and the
                    // WORKSPACES plus display-option text.
                    pInstall.Arguments = "/i \""
                             + installPkgCurrent.MsiSetupFilePath + "\" "
                             + GetInstalldirDefaultOrCusomProperty
                             + GetmsiInstallCommandArgs();

                    startInfo.ProcessStartInfo.Add(pInstall);

                    // Labelled Install when no removal was queued; otherwise Upgrade or Downgrade
                    // by version.
                    startInfo.MinorUpgradeOrDowngrade(versionUpgradeFrom, installPkgCurrent.ProductVersion._ProductVersion);
                }
                else if (productName == "Sesam Explorer")
                {
                    var p = new ProcessStartInfo()
                    {
                        FileName = Path.GetDirectoryName(installPkgCurrent.MsiSetupFilePath) + "\\setup.exe",
                        WorkingDirectory = installPkgCurrent.SetupFolderName, 
                        Verb = productName,
                        UseShellExecute = false,
                        Arguments = "/v/qb"
                    };
                    startInfo.ProcessStartInfo.Add(p);
                    startInfo.InstallAction = JobItemInWork.InstallAction.Install;
                }
                else
                {
                    // MSI product without unique product codes: every installed package whose
                    // package code differs from the media setup is removed first, whatever its
                    // product code.
                    if (string.IsNullOrEmpty(SetupExeFilePath))
                    {
                        foreach (var installedPkgCurrent in InstalledPackages)
                        {
                            // Avoid Install product twice, here is maybe mistake: additional install package ended with same upgrade code
                            if (installedPkgCurrent.PackageCodeInThisSetup != installPkgCurrent.PackageCodeInThisSetup)
                            {
                                // Uninstall
                                var pUninstall = GetMsiCommandObj(installPkgCurrent);
                                versionUpgradeFrom = installedPkgCurrent.ProductVersion._ProductVersion;
                                pUninstall.Arguments = "/x \"" + installedPkgCurrent.ProductCodeInThisSetup + "\" /qn";
                                startInfo.ProcessStartInfo.Add(pUninstall);
                            }
                        }

                        // Install
                        var pInstall = GetMsiCommandObj(installPkgCurrent);
                        pInstall.Arguments = "/i \""
                                             + installPkgCurrent.MsiSetupFilePath + "\" "
                                             + GetInstalldirDefaultOrCusomProperty
                                             + GetmsiInstallCommandArgs();

                        startInfo.ProcessStartInfo.Add(pInstall);

                        startInfo.MinorUpgradeOrDowngrade(versionUpgradeFrom, installPkgCurrent.ProductVersion._ProductVersion);
                    }
                    else
                    {
                        // DirectoryInfo is used on the exe path only to get its parent as the
                        // working directory; for example C:\Media\Tool\setup.exe works in
                        // C:\Media\Tool. A path with no parent adds nothing.
                        var fileOnDisk = new DirectoryInfo(SetupExeFilePath);
                        if (fileOnDisk.Parent != null)
                        {
                            var p = new ProcessStartInfo()
                            {
                                FileName = SetupExeFilePath,
                                WorkingDirectory = fileOnDisk.Parent.FullName,
                                Verb = productName,
                                UseShellExecute = false,
                                Arguments = SetupExeFileArguments
                            };
                            startInfo.ProcessStartInfo.Add(p);
                            startInfo.InstallAction = JobItemInWork.InstallAction.Install;
                        }
                    }
                }

                return startInfo;
            }
            return null;
        }

        /// <summary>
        /// installedIndex must be a valid index into InstalledPackages. A single quiet removal by
        /// product code is run from the system directory.
        /// </summary>
        internal JobStartInfo UninstallCommands(int installedIndex)
        {
            var startInfo = new JobStartInfo { InstallAction = JobItemInWork.InstallAction.Uninstall };
            var p = new ProcessStartInfo
            {
                FileName = "msiexec.exe",
                WorkingDirectory = Environment.SystemDirectory,
                Arguments = "/x " + InstalledPackages[installedIndex].ProductCodeInThisSetup + " /qn",
                WindowStyle = ProcessWindowStyle.Normal,
                UseShellExecute = false
            };
            startInfo.ProcessStartInfo.Add(p);
            return startInfo;
        }

        /// <summary>
        /// WORKSPACES is always passed with the selected folder, followed by the configured display
        /// option. The leading space lets it follow INSTALLDIR directly.
        /// </summary>
        private string GetmsiInstallCommandArgs()
        {
            string output = " WORKSPACES=\"" + Program.AppConfig.UserAppSettings.SelectedWorkspaceFolder + "\"";// doesn' matter if product not use WORKSPACES folder.
            output += " " + ApplicationConfigs.MsiInstallDisplayOption;
            return output; 
        }

        /// <summary>
        /// The 64-bit root applies to _64bitsOnly products; every other kind gets the 32-bit root.
        /// </summary>
        internal string GetInstalldirDefaultOrCusom
        {
            get
            {
                string installdir;
                if (Product64BitsProp == prod64bitsProp._64bitsOnly)
                    installdir = Program.AppConfig.UserAppSettings.SelectedRootFolder64Bits;
                else
                    installdir = Program.AppConfig.UserAppSettings.SelectedRootFolder32Bits;
                return installdir;
            }
        }

        /// <summary>
        /// A trailing backslash is doubled so that it does not escape the closing quote.
        /// </summary>
        internal string GetInstalldirDefaultOrCusomProperty
        { get { return "INSTALLDIR=\"" + GetInstalldirDefaultOrCusom + (GetInstalldirDefaultOrCusom.EndsWith("\\") ? "\\" : "") + "\""; } }

        

        /// <summary>
        /// Base msiexec entry working in the package's setup folder; callers fill Arguments. With
        /// UseShellExecute false, Process.Start does not use the Verb.
        /// </summary>
        internal ProcessStartInfo GetMsiCommandObj(InstallPackage installPkgCurrent)
        {
            var startInfo = new ProcessStartInfo
                {
                    FileName = "msiexec.exe",
                    WorkingDirectory = installPkgCurrent.SetupFolderName,
                    Verb = productName,
                    UseShellExecute = false
                };
            return startInfo;
        }

        /// <summary>
        /// Opens the database read-only for a single lookup and releases it when done.
        /// </summary>
        internal static string MsiGetProperty(string msiFile, string getThisPropertyValue)
        {
            using (var msiDb = new MsiDbOject(msiFile, MsiOpenDatabaseMode.msiOpenDatabaseModeReadOnly))
            {
                return MsiGetProperty(msiDb, getThisPropertyValue);
            }
        }
        /// <summary>
        /// Returns the Value column (field 2) of the matching Property row. Any exception,
        /// including one from a database that failed to open, shows a message box.
        /// </summary>
        [SuppressMessage("ReSharper", "RedundantAssignment")]
        internal static string MsiGetProperty(MsiDbOject msiDb, string getThisPropertyValue)
        {
            try
            {
                // The property name is bound as a parameter. If Fetch finds no row, record is
                // null; the view is closed first, then the exception is caught, shown and "" is
                // returned, which callers treat as a missing value.
                View view = msiDb.MsiDb.OpenView("SELECT * FROM Property WHERE Property = ?");
                // One field, bound to the single ? placeholder.
                Record queryParameters = Program.Msinstaller.CreateRecord(1);
                queryParameters.set_StringData(1, getThisPropertyValue);
                view.Execute(queryParameters);
                Record record = view.Fetch();
                view.Close();
                // Only the view is released; the fetched record is still read below.
                Marshal.FinalReleaseComObject(view);
                string resultProductCode = record.get_StringData(2);
                return resultProductCode;
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message); 
                return "";
            }
        }

        /// <summary>
        /// Wraps the COM database so that using blocks release it. If opening fails, the error is
        /// written to the output and MsiDb stays null.
        /// </summary>
        internal sealed class MsiDbOject : IDisposable
        {
            internal readonly Database MsiDb;
            private bool disposed;

            public MsiDbOject(string msiFileName, MsiOpenDatabaseMode msiFileOpenMode)
            {
                try
                {
                    MsiDb = Program.Msinstaller.OpenDatabase(msiFileName, msiFileOpenMode);
                }
                catch (Exception e)
                {
                    // This exact message text gets a line naming the file; any other error text is
                    // printed as it is.
                    if (e.Message == "OpenDatabase,DatabasePath,OpenMode")
                        Program.writeToOutput.WriteLine("Unable to open MSI database file: \r\n" + msiFileName);
                    else
                        Program.writeToOutput.WriteLine(e.Message);
                }
            }

            /// <summary>
            /// The guard makes repeated Dispose calls harmless. The COM object is released only
            /// from Dispose(true), and with no finalizer only an explicit Dispose frees it.
            /// </summary>
            private void Dispose(bool disposing){
                if (disposed) return;
                if (disposing && (MsiDb != null))
                {
                    Marshal.FinalReleaseComObject(MsiDb);
                }
                // Indicate that the instance has been disposed.
                disposed = true;
            }
            public void Dispose()
            {
                Dispose(true);
            }
        }

        /// <summary>
        /// The first matching rule wins, so order matters. For example, a product whose setup
        /// version is installed shows DarkBlue even when it is also disabled.
        /// </summary>
        internal System.Drawing.Color NodeColor()
        {
            if (NodeProp.SetupVersionInstalled)
                return System.Drawing.Color.DarkBlue;
            if (NodeProp.ANewerVersionIsInstalled)
                return System.Drawing.Color.BlueViolet;
            if (NodeProp.OneVersionIsInstalled && NodeProp.Disabled)
                return System.Drawing.Color.CadetBlue;
            if (!NodeProp.ProductIsAvailableIn32Or64Platform && NodeProp.OneVersionIsInstalled3264)
                return System.Drawing.Color.Black;
            if (NodeProp.ProductIsAvailableIn32Or64Platform)
                return System.Drawing.Color.DarkBlue;
            return System.Drawing.Color.Red;
        }

        /// <summary>
        /// Builds the status text shown after the node name. It tests in a fixed order: installed,
        /// no media setup, minor upgrade, unique-code products, MSI products without a setup exe,
        /// and finally exe products.
        /// </summary>
        internal string UpgradeStatusValueString()
        {
            if (NodeProp.SetupVersionInstalled){
                // This product name gets a longer note when its tooltip text was set by
                // GetUpgradeStatus.
                if (productName == "Sesam Explorer" && (Program.SesamExplorerToolTipText.Length > 0))
                    return "(This is the current Sesam install version. For more information see readme.pdf found on the install media)";
                return " (Installed)";
            }
            // No media setup: the text depends only on installed state and the file condition.
            if (InstnewPackage.Count == 0)
            {
                if (NodeProp.OneVersionIsInstalled3264)
                    return " (one version is installed, setup files do not exist)";
                if (InstallFileConditionState)
                    return " (the reference version is installed)";
                return " (it is not installed and setup files do not exist)";
            }
            // Minor-upgrade flags come from GetMinorUpgradeConfig. Here only the checked state and
            // the revision direction choose the wording.
            if (NodeProp.ProductMinorUpgrade)
            {
                if (NodeProp.ProductMinorUpgradeSameRevision)
                {
                    return NodeProp.Checked ? " (Checked for a minor upgrade)" : " (Not checked for a minor upgrade)";
                }
                // Calls get_productVersionInThisSetup, which throws when more than one media setup
                // exists.
                string minorUpgradeText = RevisionVersionText();
             
                if (NodeProp.ProductMinorUpgradeHigherRevision)
                {
                    if (NodeProp.Checked) return " (Checked for minor upgrade" + minorUpgradeText;
                    return " (Not checked for minor upgrade" + minorUpgradeText;
                }
                else
                {
                    if (NodeProp.Checked) return " (Checked for a minor downgrade" + minorUpgradeText;
                    return " (Not checked for a minor downgrade" + minorUpgradeText;
                }
            }
            if (UniqueProductCodeInEachVersion)
            {
                // A major update on a 64-bit OS for a 32-bit product that also exists as 64-bit
                // adds that note to the text.
                if (NodeProp.ThisIsAMajorUpdate)
                {
                    if (Product64BitsProp.Equals(prod64bitsProp._32bitsExistIn64bits) && Program.Is64BitOperatingSystem)
                    {
                        if (!NodeProp.Checked)
                            return " (New version, exists in 64 bits version)";
                        return " (New version, exists in 64 bits version, checked for installation)";
                    }
                    return NodeProp.Checked ? " (New version, checked for installation)" : " (New version)";
                }
                // Checked while the same version, by VersionMajorUpgradeComparedTo, is installed:
                // a higher revision is worded as a minor upgrade, and anything else as a newer
                // version being installed.
                if(NodeProp.Checked && NodeProp.ThisMajorMinorBuildVersionIsInstalled)
                {
                    if(NodeProp.ProductMinorUpgradeHigherRevision)
                    {
                        return " (Not installed, checked for installation, minor upgrade)";
                    }
                    return " (Not installed, checked for installation, yet a newer version is installed)";
                }
                else if (NodeProp.Checked)
                {
                    if(Product64BitsProp.Equals(prod64bitsProp._32bitsExistIn64bits) && Program.Is64BitOperatingSystem)
                    {
                        return " (Not installed, exists in 64 bits version, checked for installation)";
                    }
                    return " (Not installed, checked for installation)";
                }
                // The remaining unchecked cases are tested in order: a newer version installed,
                // the interop requirement not met, then the various installed states.
                if (NodeProp.ANewerVersionIsInstalled)
                    return " (A newer version is installed)";
                if(NodeProp.ProductUsesExcel32InteropAndExcelDoesNotExist)
                    return " (Not available for installation when Microsoft Excel (32 bits) is not installed)";

                if (NodeProp.OneVersionIsInstalled)
                    return " (This is a newer version)";
                if (!NodeProp.OneVersionIsInstalled3264)
                    return " (Not installed, not checked for installation)";
                if (!Product64BitsProp.Equals(prod64bitsProp._32bitsExistIn64bits))
                    return " (32 bits version is installed, this version is not checked for installation)";
                else
                    return " (64 bits version is installed, this version is not checked for installation)";
            }
            // MSI products without unique product codes: the wording depends on whether anything
            // is installed and whether GetUpgradeStatus found a major update.
            if(string.IsNullOrEmpty(SetupExeFilePath))
            {
                if(InstalledPackages.Count > 0)
                {
                    if (!NodeProp.ThisIsAMajorUpdate)
                        return " (The installed version is newer)";
                    if (!NodeProp.Checked) 
                        return " (Check to upgrade existing version)";
                    return " (This is a newer version, the existing version will be upgraded)";
                }
                return !NodeProp.Checked ? " (Not checked for installation)" : " (Not installed, checked for installation)";
            }

            // Exe-based products: a custom install message comes first, then the checked state.
            if(!string.IsNullOrEmpty(SetupExeFileInstallMessage))
            {
                return "\n\t(" + SetupExeFileInstallMessage + ")";	
            }

            if(NodeProp.CheckedForInstallation())
            {
                return " (Checked for installation)";
            }

            return NodeProp.ANewerVersionIsInstalled ? " (A newer version is installed)" : " (Not checked for installation)";
        }

        private string RevisionVersionText()
        {
            var minorUpgradeText = ")";
            if (NodeProp.ProductMinorUpgradeHigerRevisionCompareValue != get_productVersionInThisSetup().Revision)
            {
                minorUpgradeText = ", from revision " + NodeProp.ProductMinorUpgradeHigerRevisionCompareValue +
                                   " to revision " + get_productVersionInThisSetup().Revision + ")";
            }
            return minorUpgradeText;
        }

        /// <summary>
        /// Mostly sets flags to true and does not clear them first, so flags from an earlier call
        /// on the same NodeProp stay set. The end of the method checks every node whose setup
        /// version is installed.
        /// </summary>
        internal void GetUpgradeStatus()
        {
            // Disabled when there is no media setup, or for a 64-bit-only product on a 32-bit OS.
            // Evaluation continues anyway.
            if ((InstnewPackage.Count == 0) || (!Program.Is64BitOperatingSystem && Product64BitsProp.CompareTo(prod64bitsProp._64bitsOnly) == 0))
            {
                NodeProp.Disabled = true;
            }

            if (NodeProp.ProductUsesExcel32InteropAndExcelDoesNotExist)
            {
                NodeProp.Disabled = true;
            }

            if (UniqueProductCodeInEachVersion)
            {
                foreach (var installPackageInThisSetup in InstnewPackage)
                {
                    foreach (var installedPackageCurrent in InstalledPackages)
                    {
                        // An equal package code means this exact setup is already installed.
                        if (installPackageInThisSetup.PackageCodeInThisSetup == installedPackageCurrent.PackageCodeInThisSetup)
                        {
                            NodeProp.SetupVersionInstalled = true;
                        }
                    }
                    bool thisProductHasNewerVersionThanInstalled = false;
                    // Throws when more than one media setup exists.
                    var productVersionInThisSetup = get_productVersionInThisSetup();

                    if(ProductNamePlatformTwin.Length> 0){
                        // Find returns null when no product matches the twin name, and there is then
                        // nothing to compare; the twin name is only non-empty on a 64-bit OS.
                        InstallPackages productInOtherPlatform = Program.AppConfig.MelvenixInstPkgs.Find(o => o.productNameIs(ProductNamePlatformTwin));
                        // Find gives null when no product has the twin name, and the empty list
                        // then skips the loop. An installed twin newer than the media setup sets
                        // the other-platform flag.
                        foreach (InstallPackage ip in productInOtherPlatform?.InstalledPackages ?? new List<InstallPackage>())
                        {
                            if (ip.ProductVersion.CompareTo(new InstallPackage.ProductVersion_3(productVersionInThisSetup)) > 0)
                            {
// ReSharper disable RedundantNameQualifier
                                NodeProp.ANewerVersionIsInstalledOtherPlatform = true;
// ReSharper restore RedundantNameQualifier
                            }
                        }
                    }

                    foreach (var installedPackageCurrent in InstalledPackages)
                    {// UniqueProductCodeInEachVersion == true here 
                        // ReSharper disable RedundantNameQualifier
                        if (!installPackageInThisSetup.ProductVersion.VersionMajorUpgradeComparedTo(installedPackageCurrent.ProductVersion))
                        {
                            NodeProp.ThisMajorMinorBuildVersionIsInstalled = true;
                            GetMinorUpgradeConfig(installPackageInThisSetup, installedPackageCurrent);
                        }
                        if (installedPackageCurrent.ProductVersion.CompareTo(new InstallPackage.ProductVersion_3(productVersionInThisSetup)) > 0)
                            NodeProp.ANewerVersionIsInstalled = true;
                        if (installedPackageCurrent.ProductVersion.CompareTo(new InstallPackage.ProductVersion_3(productVersionInThisSetup)) < 0)
                            thisProductHasNewerVersionThanInstalled = true;
                        // ReSharper restore RedundantNameQualifier
                    }
                    // A major update needs some older installed version and no newer one. For
                    // example, installed 1.0 and 3.0 with media 2.0 is not a major update.
                    if (thisProductHasNewerVersionThanInstalled && !NodeProp.ANewerVersionIsInstalled)
                        NodeProp.ThisIsAMajorUpdate = true;
                }
            }
            else
            {// UniqueProductCodeInEachVersion == false here 
                // Without unique product codes, each installed package is compared with every
                // media setup in several passes.
                foreach (var installedPackageCurrent in InstalledPackages)
                {
                    if (installedPackageCurrent.ProductCodeInThisSetup != null)
                    {
                        // A matching package code and product code means this setup is installed.
                        InstallPackage installPackageInThisSetupfInstallPkg1 = InstnewPackage.Find(o => o.PackageCodeInThisSetup == installedPackageCurrent.PackageCodeInThisSetup
                                                                    && o.ProductCodeInThisSetup == installedPackageCurrent.ProductCodeInThisSetup);
                        if (installPackageInThisSetupfInstallPkg1 != null)
                        {
                            // ReSharper disable RedundantNameQualifier
                            NodeProp.SetupVersionInstalled = true;
                            // ReSharper restore RedundantNameQualifier
                        }
                    }

                    // Same product code and version but a different package code marks a minor
                    // upgrade of the same version.
                    InstallPackage installPackageInThisSetupfInstallPkg = InstnewPackage.Find(o => o.PackageCodeInThisSetup != installedPackageCurrent.PackageCodeInThisSetup
                                                        && o.ProductVersion.CompareTo(installedPackageCurrent.ProductVersion) == 0
                                                        && o.ProductCodeInThisSetup == installedPackageCurrent.ProductCodeInThisSetup);

                    if (installPackageInThisSetupfInstallPkg != null)
                    {
                        // ReSharper disable RedundantNameQualifier
                        NodeProp.ProductMinorUpgrade = true;
                        // ReSharper restore RedundantNameQualifier
                        GetMinorUpgradeConfig(installPackageInThisSetupfInstallPkg, installedPackageCurrent);
                    }

                    foreach (var installPackageInThisSetup in InstnewPackage)
                    {
                        if (installedPackageCurrent.ProductVersion != null)
                        {
                            // The installed version is compared with the media setup's
                            // ProductVersionForComparison; installed packages with no version are
                            // skipped.
                            if (installedPackageCurrent.ProductVersion.CompareTo(installPackageInThisSetup.ProductVersionForComparison) > 0)
                            {
                                // ReSharper disable RedundantNameQualifier
                                NodeProp.ANewerVersionIsInstalled = true;
                                // ReSharper restore RedundantNameQualifier
                            }
                        }
                    }

                    // Only searches for older installed versions while no newer one has been
                    // found, including by earlier installed packages, because the flag persists
                    // across the loop.
                    if (!NodeProp.ANewerVersionIsInstalled)
                    {
                        foreach (var installPackageInThisSetup in InstnewPackage)
                        {
                            if (installedPackageCurrent.ProductVersion != null)
                            {
                                if (installedPackageCurrent.ProductVersion.CompareTo(installPackageInThisSetup.ProductVersionForComparison) < 0)
                                {
                                    // ReSharper disable RedundantNameQualifier
                                    NodeProp.ThisIsAMajorUpdate = true;
                                    // ReSharper restore RedundantNameQualifier
                                }
                            }
                        }
                    }

                    // Exe-based products: the registry condition is tried first, then equality of
                    // the installed version with the first media setup's comparison version.
                    if (!string.IsNullOrEmpty(SetupExeFilePath))
                    {
                        if(InstnewPackage.Count > 0)
                        {
                            if(IsInstalledUsingRegistryCondition)
                            {
                                NodeProp.SetupVersionInstalled = true;
                            }
                            else if( installedPackageCurrent.ProductVersion != null)
                            {
                                if( installedPackageCurrent.ProductVersion.CompareTo(InstnewPackage[0].ProductVersionForComparison) == 0)
                                {
                                    // ReSharper disable RedundantNameQualifier
                                    NodeProp.SetupVersionInstalled = true;
                                    // ReSharper restore RedundantNameQualifier
                                }
                            }
                        }
                    }

                    // For this product name, a newer or older installed version marks the setup as
                    // installed, which checks the node, and sets tooltip text. The ProductVersion
                    // == match inside the older-version case replaces that text and checks the
                    // node.
                    if (productName == "Sesam Explorer")
                    {
                        if (NodeProp.ANewerVersionIsInstalled)
                        {
                            Program.SesamExplorerToolTipText = "A newer version of Sesam Explorer is already installed.";
                            // ReSharper disable RedundantNameQualifier
                            NodeProp.SetupVersionInstalled = true;
                            // ReSharper restore RedundantNameQualifier
                        }
                        else if (NodeProp.ThisIsAMajorUpdate)
                        {
                            Program.SesamExplorerToolTipText = "One version of Sesam Explorer is already installed. Upgrade is not possible.";
                            // ReSharper disable RedundantNameQualifier
                            NodeProp.SetupVersionInstalled = true;
                            // ReSharper restore RedundantNameQualifier
                            var packageInThisSetup = InstnewPackage.Find(o => o.ProductVersion == installedPackageCurrent.ProductVersion);
                            if (packageInThisSetup != null)
                            {
                                Program.SesamExplorerToolTipText = "Same version of Sesam Explorer is already installed. Check for upgrade";
                                NodeProp.Checked = true;
                            }
                        }
                    }
                }
            }
            // For a setup exe with this file name that exists, a true file condition counts as
            // installed.
            if (SetupExeFilePath.EndsWith("DXSETUP.EXE", StringComparison.CurrentCultureIgnoreCase) && File.Exists(SetupExeFilePath) && InstallFileConditionState)
            {
                NodeProp.SetupVersionInstalled = true;
            }
            // Every node whose setup version is installed ends up checked.
            if (NodeProp.SetupVersionInstalled)
                NodeProp.Checked = true;
        }

        private void GetMinorUpgradeConfig(InstallPackage installPackageInThisSetup, InstallPackage installedPackageCurrent)
        {
            if (String.Compare(installPackageInThisSetup.PackageCodeInThisSetup, installedPackageCurrent.PackageCodeInThisSetup, true) != 0)
            {
                NodeProp.ProductMinorUpgrade = true;
                NodeProp.ProductMinorUpgradeHigerRevisionCompareValue = installedPackageCurrent.ProductVersion._ProductVersion.Revision;
                switch (installPackageInThisSetup.ProductVersion._ProductVersion.Revision.CompareTo(installedPackageCurrent.ProductVersion._ProductVersion.Revision))
                {
                    case 0:
                        NodeProp.ProductMinorUpgradeSameRevision = true;
                        break;
                    case 1:
                        NodeProp.ProductMinorUpgradeHigherRevision = true;
                        break;
                    default:
                        NodeProp.ProductMinorUpgradeHigherRevision = false;
                        break;
                }
            }
        }

        /// <summary>
        /// Enum.TryParse matches member names case-sensitively and also accepts numeric text. On
        /// failure it shows a message and returns default(prod64bitsProp), which is _32bits.
        /// </summary>
        internal static prod64bitsProp getprod64bitsProp(string propValue)
        {
            prod64bitsProp prodProp;
            if (Enum.TryParse(propValue, out prodProp)){
                return prodProp;
            }
            MessageBox.Show("Not a valid 64 bits prop. value: " + propValue);
            return prodProp;
        }
    }
}
