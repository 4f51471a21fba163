using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using OBBEBEX.SESAMInstallationData;
using SetupConst;
using WindowsInstaller;

namespace MainProg
{
    /// <summary>
    /// The installer's configuration: the product data, the products found on the medium and on this
    /// computer, the user's folders and the selections made on the command line.
    /// </summary>
    [Localizable(false)]
    internal class ApplicationConfigs
    {
        internal static string DialogProductText = "MELVENIX GL - Software Installer";
        internal static string MsiInstallDisplayOption = "/qb";
        internal static string ProductDataFileName = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, SetupFileNames.ProductData);

        private readonly LogEventHandler _logEventHandler;
        internal List<InstallPackages> MelvenixInstPkgs = new List<InstallPackages>();
        internal readonly ProductDataFile ProdDataFile;
        internal readonly ApplicationSettingsConfig UserAppSettings;
        internal readonly CreatedPackageConfiguration createdPackageConfiguarion;
        internal readonly PreselectProductsClass PreselectedProducts = new PreselectProductsClass();
        internal int DescriptionHorisontalExtent;
        internal bool ShowAllInstallingProductGroups;
        internal bool AnyCompletePackagesIsAvailable;
        internal bool BFoundApplicationsPackagesProductCodes;

        /// <summary>
        /// The folders are configured first while none of the products is installed.
        /// </summary>
        internal bool ShowLicenseConfigAndDestFolders => !MelvenixInstPkgs.Any(o => o.NodeProp.OneVersionIsInstalled);

        internal ApplicationConfigs(LogEventHandler logEventHandler)
        {
            _logEventHandler = logEventHandler;
            ProdDataFile = new ProductDataFile(ProductDataFileName);
            UserAppSettings = new ApplicationSettingsConfig();
            createdPackageConfiguarion = CreatedPackageConfiguration.Read(Path.Combine(Program.ExeDirParentFolderFullName, SetupFileNames.PackageContents));
        }

        /// <summary>
        /// Builds one InstallPackages per product of the product data; a refresh after installs also
        /// clears what the last scan found.
        /// </summary>
        internal bool InitMelvenixInstallerPackages(bool refresh)
        {
            if (refresh)
            {
                BFoundApplicationsPackagesProductCodes = false;
                Program.SesamExplorerToolTipText = "";
            }
            MelvenixInstPkgs = new List<InstallPackages>();
            Program.removeSesamPrefixInTheseApplicationNames = new List<string>();
            try
            {
                foreach (InstallPackagesDataSet.InstallPackagesRow r in ProdDataFile.ProductConfigDs.InstallPackages)
                {
                    if (r.RemoveSesamPrefixInName)
                    {
                        Program.removeSesamPrefixInTheseApplicationNames.Add(r.ProductName.Substring(r.ProductName.IndexOf(' ') + 1));
                    }
                    MelvenixInstPkgs.Add(new InstallPackages(r.UpgradeCode, r.ProductName, r.ProductNamePlatformTwin, r.ProductDescription,
                        r.UniqueProductCodeInEachVersion, r.ProductNameContainsVersion, InstallPackages.getprod64bitsProp(r.Product64BitsProp),
                        Utils.GetprodCategory(r.DbProductCategory), MediumPath(r.SetupExeFilePath), r.SetupExeFileArguments,
                        r.InstallFileCondition, r.InstallRegistryCondition, r.UsesWorkspaceFolder, r.IncludeAllFilesInSetupFilesFolder,
                        r.IsProductVersionOverrideNull() ? null : new Version(r.ProductVersionOverride), _logEventHandler));
                }
            }
            catch (Exception e)
            {
                _logEventHandler.LogError("\nProduct data: " + e.Message);
                return false;
            }
            return true;
        }

        /// <summary>
        /// A path of the product data is relative to the medium and written with backslashes.
        /// </summary>
        private static string MediumPath(string setupPath)
        {
            return setupPath.Length == 0 ? "" : Path.Combine(Program.ExeDirParentFolderFullName, setupPath.Replace('\\', Path.DirectorySeparatorChar));
        }

        /// <summary>
        /// Each MSI in the medium's subfolders belongs to the product with its UpgradeCode; EXE setups
        /// are found at the path their product names.
        /// </summary>
        internal void GetAllProductPackagesProductCodesFromMedia()
        {
            var medium = new DirectoryInfo(Program.ExeDirParentFolderFullName);
            foreach (var msiFile in medium.GetDirectories().SelectMany(o => o.GetFiles("*.msi", SearchOption.AllDirectories)))
            {
                var upgradeCode = InstallPackages.MsiGetProperty(msiFile.FullName, "UpgradeCode");
                var product = MelvenixInstPkgs.Find(o => o.upgradeCode.Equals(upgradeCode, StringComparison.InvariantCultureIgnoreCase));
                product?.AddNewInstallPackage(msiFile, product.ProductVersionOverride, "");
            }
            foreach (var product in MelvenixInstPkgs.Where(o => o.SetupExeFilePath.Length > 0 && File.Exists(o.SetupExeFilePath)))
            {
                product.AddNewInstallPackage(new FileInfo(product.SetupExeFilePath), product.ProductVersionOverride, product.SetupRegistryInstalledValue);
            }
            BFoundApplicationsPackagesProductCodes = MelvenixInstPkgs.Any(o => o.InstnewPackage.Count > 0);
        }

        /// <summary>
        /// Reads what is installed of each product and works out the upgrade state of its setup.
        /// </summary>
        internal void CheckInstalledMelvenixApplications()
        {
            foreach (var product in MelvenixInstPkgs)
            {
                product.InstalledPackages = new List<InstallPackage>();
                product.InstallFileConditionState = product.InstallFileCondition.Length > 0 && File.Exists(Environment.ExpandEnvironmentVariables(product.InstallFileCondition));
                if (product.SetupExeFilePath.Length == 0)
                {
                    foreach (string productCode in Program.Msinstaller.get_RelatedProducts(product.upgradeCode))
                    {
                        product.InstalledPackages.Add(GetInstalledPackage(product, productCode));
                    }
                }
                else if (product.InstallFileConditionState || product.IsInstalledUsingRegistryCondition)
                {
                    // An EXE setup leaves no Windows Installer record; its install condition tells
                    // that it is installed.
                    product.InstalledPackages.Add(new InstallPackage(product) { ProductNameInThisSetup = product.productName });
                }
                product.NodeProp.InitializeNodeProp(product.productName);
            }
            foreach (var product in MelvenixInstPkgs)
            {
                try
                {
                    product.GetUpgradeStatus();
                }
                catch (Exception e)
                {
                    _logEventHandler.LogError("\n" + e.Message);
                }
            }
        }

        private static InstallPackage GetInstalledPackage(InstallPackages product, string productCode)
        {
            var installed = new InstallPackage(product)
            {
                ProductCodeInThisSetup = productCode.ToUpper(),
                PackageCodeInThisSetup = Program.Msinstaller.get_ProductInfo(productCode, "PackageCode"),
                ProductNameInThisSetup = Program.Msinstaller.get_ProductInfo(productCode, "ProductName"),
                ProductVersion = new InstallPackage.ProductVersion_3(Program.Msinstaller.get_ProductInfo(productCode, "VersionString")),
                InstallLocation = Program.Msinstaller.get_ProductInfo(productCode, "InstallLocation"),
                msiInstallState = Program.Msinstaller.get_ProductState(productCode)
            };
            using (var msiDb = new InstallPackages.MsiDbOject(Program.Msinstaller.get_ProductInfo(productCode, "LocalPackage"), MsiOpenDatabaseMode.msiOpenDatabaseModeReadOnly))
            {
                if (msiDb.MsiDb != null)
                {
                    installed.GetUsedINSTALLDIR(msiDb.MsiDb);
                }
            }
            return installed;
        }

        /// <summary>
        /// The short names of the application groups, of those with a setup on the medium when
        /// onlyAvailable is set; INSTALL_APPLICATION_OR_GROUP takes these names.
        /// </summary>
        internal string GetAvailableMelvenixApplicationGroupNames(string separator, bool onlyAvailable)
        {
            return string.Join(separator, ProdDataFile.ProductConfigDs.ProductGroups
                .Where(o => Utils.GetprodCategory(o.DbProductGroupCategory) == Utils.EnumProductCategory.DnvsApp
                            && (!onlyAvailable || GetProductNamesInGroup(o.ProductGroup).Any(name => MelvenixInstPkgs.Any(p => p.productName == name && p.InstnewPackage.Count > 0))))
                .Select(o => o.ProductGroupNameShort));
        }

        /// <summary>
        /// The products of the group with this name or short name and of its subgroups; empty when no
        /// group has the name.
        /// </summary>
        internal List<string> GetProductNamesInGroup(string groupName)
        {
            var names = new List<string>();
            var groups = ProdDataFile.ProductConfigDs.ProductGroups;
            foreach (var group in groups.Where(o => o.ProductGroup.Equals(groupName, StringComparison.InvariantCultureIgnoreCase)
                                                    || o.ProductGroupNameShort.Equals(groupName, StringComparison.InvariantCultureIgnoreCase)))
            {
                names.AddRange(ProdDataFile.ProductConfigDs.ProductGroupPackages.Where(o => o.ProductGroup == group.ProductGroup).Select(o => o.ProductName));
                foreach (var subgroup in groups.Where(o => !o.IsGroupIsMemberOfProductGroupNull() && o.GroupIsMemberOfProductGroup == group.ProductGroup))
                {
                    names.AddRange(GetProductNamesInGroup(subgroup.ProductGroup));
                }
            }
            return names;
        }
    }
}
