namespace MainProg
{
    /// <summary>
    /// Counts of the products on this computer and on the medium, for the selection dialog.
    /// </summary>
    internal class InstallStatusSummary
    {
        internal int ProductsInstalled;
        internal int ProductsAvailableOnThisMedia;
        internal int ProductNamesNoOf;

        internal void ResetCounters()
        {
            ProductsInstalled = 0;
            ProductsAvailableOnThisMedia = 0;
            ProductNamesNoOf = 0;
        }
    }
}
