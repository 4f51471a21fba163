/*
 * Holds what is read from one MSI database for a product whose shared settings live in an
 * InstallPackages owner. DetectUsing32BitsExcelInterop, GetUsedINSTALLDIR and
 * MsiGetSummaryInfoProperty fill fields from the given database. Each opens a view or summary
 * stream and releases that COM object when done. Display members then combine these fields with
 * owner settings. The tree colour and error text depend on the install state, and the shown name
 * drops vendor prefixes and may append the version. Version comparisons go through the nested
 * ProductVersion_3 type, which ignores the fourth part when either side lacks it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;

namespace MainProg
{
    internal class InstallPackage
    {
        /// <summary>
        /// Owner of shared product settings; the name, version override, setup-exe and registry
        /// checks all read through it, so it must not be null.
        /// </summary>
        private InstallPackages _ProductBase;

        internal string ProductCodeInThisSetup;
        internal string PackageCodeInThisSetup;
        internal string ProductNameInThisSetup;

        /// <summary>
        /// Only DetectUsing32BitsExcelInterop writes it, and only ever to true, so a reused
        /// instance keeps an earlier true.
        /// </summary>
        internal bool Using32BitsExcelInterop;
        internal string Template;       // Informerer om installasjonsfilen er pakket for 32 eller 64 bit miljø



        internal string MsiSetupFilePath;
        internal string SetupFolderName;
        /// <summary>
        /// Drives NodeColorInstalledProduct and MsiInstallStateError, which both treat
        /// msiInstallStateDefault as the normal state.
        /// </summary>
        internal WindowsInstaller.MsiInstallState msiInstallState;

        internal string InstallLocation;
        /// <summary>
        /// Stays empty unless GetUsedINSTALLDIR finds a matching custom action; it then holds a
        /// folder path ending in a backslash.
        /// </summary>
        internal string UsedINSTALLDIR = "";

        // Constructor to get the reference of InstallPackages 
        internal InstallPackage(InstallPackages ProductBaseClass)
        {
            _ProductBase = ProductBaseClass;
        }

        public string ProductName
        {
            get
            {
                return _ProductBase.productName;
            }
        }
        public bool ProductNameContainsVersion
        {
            get
            {
                return _ProductBase.ProductNameContainsVersion;
            }
        }

        internal string ProductNameInThisSetupExMelvenixSoftware
        {
            get
            {
                return GetProductNameExMelvenixSoftware(ProductNameInThisSetup);
            }
        }


        /// <summary>
        /// Reads the CustomAction row named ExcelNotExist; the flag is set only when that row
        /// exists, has five fields and its second field (records are 1-based) is "19". A missing
        /// row leaves the flag as it was.
        /// </summary>
        internal void DetectUsing32BitsExcelInterop(WindowsInstaller.Database msiDb)
        {
            WindowsInstaller.View view = msiDb.OpenView(@"SELECT * FROM CustomAction WHERE Action = 'ExcelNotExist'");
            view.Execute(null);
            WindowsInstaller.Record record = view.Fetch();
            if (record != null && record.FieldCount == 5 && record[2].Equals("19"))
            {
                Using32BitsExcelInterop = true;
            }
            view.Close();
            System.Runtime.InteropServices.Marshal.FinalReleaseComObject(view);
        }

        /// <summary>
        /// Drawn normally when the install state is the default one or the owner has a setup exe
        /// path; anything else is red. SetupExeFilePath must not be null since its Length is read.
        /// </summary>
        internal Color NodeColorInstalledProduct()
        {
            if (msiInstallState.Equals(WindowsInstaller.MsiInstallState.msiInstallStateDefault)
                || _ProductBase.SetupExeFilePath.Length > 0)
            {
                return Color.DarkBlue;
            }
            else
            {
                return Color.Red;
            }
        }


        /// <summary>
        /// An empty Template fits every product; otherwise only the platform part before the first
        /// ';' is checked, and if it ends in "64" the product must be _64bitsOnly. Template must be
        /// read first through MsiGetSummaryInfoProperty, since a null Template throws on Length.
        /// </summary>
        internal bool TemplateTarget(InstallPackages.prod64bitsProp Product64bitsProp)
        {
            if (Template.Length == 0)
            {
                return true;
            }
            // Installs for :Intel;1033,-2147483646
            string[] targetInstallations = Template.Split(';');
            if (targetInstallations.Length > 0)
            {
                string targetInstallation = targetInstallations[0];
                if (targetInstallation.EndsWith("64"))
                {
                    if (!Product64bitsProp.Equals(InstallPackages.prod64bitsProp._64bitsOnly))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        internal ProductVersion_3 ProductVersion { get; set; }

        internal Version overridedProductVersion { get { return _ProductBase.ProductVersionOverride ; } }

        /// <summary>
        /// An override on the owner takes precedence and is wrapped in a new ProductVersion_3 on
        /// each read; otherwise the package's own version is returned, which may be null.
        /// </summary>
        internal ProductVersion_3 ProductVersionForComparison
        {
            get
            {
                if (overridedProductVersion != null)
                {
                    return new ProductVersion_3(overridedProductVersion);
                }
                else
                {
                    return ProductVersion;
                }
            }
        }
        
        /// <summary>
        /// Same test as NodeColorInstalledProduct, so a blue node always has empty text; otherwise
        /// msiInstallStateAbsent, for example, becomes "Install state: Absent".
        /// </summary>
        internal string MsiInstallStateError
        {
            get
            {
                if (msiInstallState.Equals(WindowsInstaller.MsiInstallState.msiInstallStateDefault)
                    || _ProductBase.SetupExeFilePath.Length > 0)
                {
                    return "";
                }
                else
                {
                    return msiInstallState.ToString().Replace("msiInstallState", "Install state: ");
                }
            }
        }

        /// <summary>
        /// The version is appended only when it is known, the name does not already contain one and
        /// the owner has no install registry condition. For example "MELVENIX Software Foo" with
        /// version 1.2.3 and no condition gives "Foo 1.2.3"; with a condition it gives "Foo".
        /// </summary>
        internal string ProductNameInThisSetupIncludingVersion
        {
            get
            {
                if (!string.IsNullOrEmpty(_ProductBase.InstallRegistryCondition) && (ProductVersion != null))
                {
                    return GetProductNameExMelvenixSoftware(ProductNameInThisSetup);

                }
                else if (ProductNameContainsVersion)
                {
                    return GetProductNameExMelvenixSoftware(ProductNameInThisSetup);
                }
                else if (ProductVersion == null)
                {
                    return GetProductNameExMelvenixSoftware(ProductNameInThisSetup);
                }
                else
                {
                    return GetProductNameExMelvenixSoftware(ProductNameInThisSetup) + " " + ProductVersion;
                }
            }
        }


        /// <summary>
        /// Finds the first SetARPINSTALLLOCATION action of type "51" that sets ARPINSTALLLOCATION
        /// from a bracketed property. If that property is INSTALLDIR itself, the result stays
        /// empty; if it is a directory whose parent is INSTALLDIR, the result is the parent of
        /// InstallLocation, so InstallLocation must be set before the call.
        /// </summary>
        [Localizable(false)]
        internal void GetUsedINSTALLDIR(WindowsInstaller.Database msiDb)
        {
            UsedINSTALLDIR = "";
            WindowsInstaller.View view = msiDb.OpenView(@"SELECT Action, Type, Source, Target FROM CustomAction");
            view.Execute(null);
            WindowsInstaller.Record record = view.Fetch();
            while (record != null)
            {
                // Record fields are 1-based and follow the SELECT order: Action, Type, Source,
                // Target.
                var action = record[1].Trim();
                var type = record[2].Trim();
                var source = record[3].Trim();
                var target = record[4].Trim();

                if (action.Equals("SetARPINSTALLLOCATION", StringComparison.InvariantCultureIgnoreCase) &&
                    type.Equals("51") &&
                    source.Equals("ARPINSTALLLOCATION", StringComparison.InvariantCultureIgnoreCase) &&
                    target.StartsWith("[") && target.EndsWith("]"))
                {
                    // Trim removes every leading and trailing bracket, so "[APPDIR]" becomes
                    // "APPDIR".
                    target = target.Trim(new char[] { '[', ']' });
                    if (target.Equals("INSTALLDIR"))
                    {
                        break;
                    }
                    else if (target.All(ch => char.IsLetterOrDigit(ch) || ch == '_' || ch == '.'))
                    {
                        // Only names made of letters, digits, '_' or '.' reach this Directory
                        // query; other targets are skipped and the scan goes on.
                        WindowsInstaller.View subview = msiDb.OpenView(@"SELECT Directory_Parent FROM Directory WHERE Directory = '" + target + "'");
                        subview.Execute(null);
                        WindowsInstaller.Record subrecord = subview.Fetch();
                        subview.Close();
                        System.Runtime.InteropServices.Marshal.FinalReleaseComObject(subview);
                        if (subrecord != null)
                        {
                            var directoryparent = subrecord[1].Trim();

                            if (directoryparent.Equals("INSTALLDIR"))
                            {
                                // An existing InstallLocation C:\Apps\Foo\Bin gives C:\Apps\Foo\
                                // here; a missing folder or a root with no parent leaves the
                                // result empty.
                                if (System.IO.Directory.Exists(InstallLocation))
                                {
                                    var PathToParent = new System.IO.DirectoryInfo(InstallLocation).Parent;
                                    if (PathToParent != null)
                                    {
                                        UsedINSTALLDIR = PathToParent.FullName + @"\";
                                    }
                                }
                            }
                            // The scan stops at the first matching action whose directory row
                            // exists, whether or not its parent was INSTALLDIR.
                            break;
                        }
                    }
                }

                record = view.Fetch();
            }
            view.Close();
            System.Runtime.InteropServices.Marshal.FinalReleaseComObject(view);
        }

        /// <summary>
        /// Uses the enum value as the summary property id and stores the string in
        /// PackageCodeInThisSetup or Template. Any exception, including a failed cast, is written
        /// to the program output rather than thrown, leaving the field unchanged.
        /// </summary>
        internal void MsiGetSummaryInfoProperty(WindowsInstaller.Database msiDb, SummaryInformationPropertyItem sumInfoProp)
        {
            try
            {
                WindowsInstaller.SummaryInfo summaryInfo = msiDb.SummaryInformation[14];
                switch (sumInfoProp)
                {
                    case SummaryInformationPropertyItem.Revision_number:
                        PackageCodeInThisSetup = (string)summaryInfo.Property[(int)sumInfoProp];
                        break;
                    case SummaryInformationPropertyItem.Template:
                        Template = (string)summaryInfo.Property[(int)sumInfoProp];
                        break;
                    default:
                        Program.writeToOutput.WriteLine("Save summary information property " + sumInfoProp + " is not implemented!");
                        break;
                }
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(summaryInfo);
            }
            catch (Exception ex)
            {
                Program.writeToOutput.WriteLine(ex.Message);
            }
        }

        internal static string GetProductNameExMelvenixSoftware(string productNameInThisSetup)
        {
            // Empty parts are dropped so repeated spaces do not count. For example "MELVENIX
            // Software Foo Bar" gives "Foo Bar". Single-word names are returned unchanged.
            List<string> nameParts = productNameInThisSetup.Split(' ').Where(s => !string.IsNullOrEmpty(s)).ToList();
            if (nameParts.Count <= 1)
            {
                return productNameInThisSetup;
            }
            if (string.Equals(nameParts[0], "MELVENIX", StringComparison.InvariantCultureIgnoreCase)
                && string.Equals(nameParts[1], "Software", StringComparison.InvariantCultureIgnoreCase))
            {
                return string.Join(" ", nameParts.GetRange(2, nameParts.Count - 2));
            }
            // A leading "Sesam" is dropped only when the rest begins, ignoring case, with an entry
            // of Program.removeSesamPrefixInTheseApplicationNames; "Sesam Foo Client" with entry
            // "Foo" gives "Foo Client".
            if (string.Equals(nameParts[0], "Sesam", StringComparison.InvariantCultureIgnoreCase))
            {
                foreach (string applicationName in Program.removeSesamPrefixInTheseApplicationNames)
                {
                    string nameWithoutPrefix = string.Join(" ", nameParts.GetRange(1, nameParts.Count - 1));
                    if (nameWithoutPrefix.Length >= applicationName.Length
                        && applicationName.Equals(nameWithoutPrefix.Substring(0, applicationName.Length), StringComparison.InvariantCultureIgnoreCase))
                    {
                        return nameWithoutPrefix;
                    }
                }
            }
            return productNameInThisSetup;
        }

        internal class ProductVersion_3 : IComparable<ProductVersion_3>
        {
            internal Version _ProductVersion;

            internal ProductVersion_3(Version ProdVersion)
            {
                _ProductVersion = ProdVersion;
            }

            /// <summary>
            /// Version's constructor throws on text that is not a two- to four-part version.
            /// </summary>
            internal ProductVersion_3(string ProdVersion)
            {
                _ProductVersion = new Version(ProdVersion);
            }

            public int CompareTo(ProductVersion_3 other)
            {
                if (_ProductVersion.Revision == -1 || other._ProductVersion.Revision == -1)
                {
                    Version thisVersion = new Version(_ProductVersion.Major, _ProductVersion.Minor, _ProductVersion.Build);
                    Version otherVersion = new Version(other._ProductVersion.Major, other._ProductVersion.Minor, other._ProductVersion.Build);
                    return thisVersion.CompareTo(otherVersion);
                }
                return _ProductVersion.CompareTo(other._ProductVersion);
            }

            public bool VersionMajorUpgradeComparedTo(ProductVersion_3 other)
            {
                Version thisVersion = new Version(_ProductVersion.Major, _ProductVersion.Minor, _ProductVersion.Build);
                Version otherVersion = new Version(other._ProductVersion.Major, other._ProductVersion.Minor, other._ProductVersion.Build);
                return thisVersion.CompareTo(otherVersion) != 0;
            }

            public override string ToString()
            {
                return _ProductVersion.ToString();
            }

            private string Sesam3VersionString
            {
                get
                {
                    string versionString = _ProductVersion.Major + "." + _ProductVersion.Minor + "-";
                    if (_ProductVersion.Build < 10)
                    {
                        versionString += "0";
                    }
                    versionString += _ProductVersion.Build.ToString(CultureInfo.InvariantCulture);
                    return versionString;
                }
            }
        }

        /// <summary>
        /// Values are the property ids passed to summaryInfo.Property in MsiGetSummaryInfoProperty.
        /// </summary>
        internal enum SummaryInformationPropertyItem
        {
            Template = 7,
            Revision_number = 9  // Package Code
        }
    }
}
