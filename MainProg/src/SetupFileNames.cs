namespace SetupConst
{
    /// <summary>
    /// Names of the files the installer reads: the product data beside the installer, the package
    /// contents in the medium's root folder.
    /// </summary>
    internal static class SetupFileNames
    {
        internal const string ProductData = "InstallPackagesData.xml";
        internal const string PackageContents = "PackageContents.xml";
    }
}
