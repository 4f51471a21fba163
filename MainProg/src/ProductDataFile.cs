using MainProg;

namespace OBBEBEX.SESAMInstallationData
{
    /// <summary>
    /// The product data file, read into a typed data set.
    /// </summary>
    internal class ProductDataFile
    {
        internal readonly InstallPackagesDataSet ProductConfigDs = new InstallPackagesDataSet();

        internal ProductDataFile(string fileName)
        {
            ProductConfigDs.ReadXml(fileName);
        }
    }
}
