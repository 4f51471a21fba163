// Stands in for the Windows Installer automation interface (COM type library "WindowsInstaller"):
// the Installer object, records, the COM interfaces the installer releases, and the enums it uses.
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;

namespace WindowsInstaller
{
    public enum MsiOpenDatabaseMode { msiOpenDatabaseModeReadOnly = 0, msiOpenDatabaseModeTransact = 1, msiOpenDatabaseModeDirect = 2 }

    public enum MsiUILevel { msiUILevelNoChange = 0, msiUILevelDefault = 1, msiUILevelNone = 2, msiUILevelBasic = 3, msiUILevelReduced = 4, msiUILevelFull = 5 }

    public enum MsiInstallState
    {
        msiInstallStateNotUsed = -7, msiInstallStateBadConfig = -6, msiInstallStateIncomplete = -5,
        msiInstallStateSourceAbsent = -4, msiInstallStateMoreData = -3, msiInstallStateInvalidArg = -2,
        msiInstallStateUnknown = -1, msiInstallStateBroken = 0, msiInstallStateAdvertised = 1,
        msiInstallStateRemoved = 1, msiInstallStateAbsent = 2, msiInstallStateLocal = 3,
        msiInstallStateSource = 4, msiInstallStateDefault = 5
    }

    // Handed out as COM proxies so Marshal.FinalReleaseComObject accepts them; members that take or
    // return objects are extension members in the global WindowsInstallerExtensions class.
    [ComImport, Guid("6E5B1B10-4C1A-4F61-9E7B-0C5D1A2B3C01"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Database { }

    [ComImport, Guid("6E5B1B10-4C1A-4F61-9E7B-0C5D1A2B3C02"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface View
    {
        void Close();
    }

    [ComImport, Guid("6E5B1B10-4C1A-4F61-9E7B-0C5D1A2B3C03"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface SummaryInfo { }

    [ComImport, Guid("6E5B1B10-4C1A-4F61-9E7B-0C5D1A2B3C04"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
    public interface Session
    {
        string this[string name] { get; set; }
        void DoAction(string action);
        bool VerifyDiskSpace { get; }
    }

    /// <summary>
    /// Fields count from 1; a null field reads as "".
    /// </summary>
    public class Record
    {
        private readonly string[] fields;

        public Record(int count)
        {
            fields = Enumerable.Repeat("", count + 1).ToArray();
        }

        public int FieldCount => fields.Length - 1;

        public string this[int field]
        {
            get { return fields[field]; }
            set { fields[field] = value ?? ""; }
        }

        public string get_StringData(int field) => this[field];

        public void set_StringData(int field, string value) => this[field] = value;
    }

    public class Installer
    {
        public MsiUILevel UILevel { get; set; } = MsiUILevel.msiUILevelDefault;

        public Database OpenDatabase(string path, MsiOpenDatabaseMode mode) => Com.Wrap<Database>(new MsiDatabase(path, mode));

        public Record CreateRecord(int count) => new Record(count);

        /// <summary>
        /// This stub ignores the options argument; Windows Installer's OpenPackage uses it, for
        /// example to ignore the machine state.
        /// </summary>
        public Session OpenPackage(Database db, int options) => Com.Wrap<Session>(new MsiSession(Com.Impl<MsiDatabase>(db)));

        public List<string> get_RelatedProducts(string upgradeCode) =>
            InstalledProducts.All().Where(p => string.Equals(p["UpgradeCode"], upgradeCode, System.StringComparison.OrdinalIgnoreCase))
                .Select(p => p["ProductCode"]).ToList();

        public string get_ProductInfo(string productCode, string attribute)
        {
            var product = InstalledProducts.Read(productCode);
            if (product == null || !product.TryGetValue(attribute, out var value))
                throw new COMException("ProductInfo,Product,Attribute");
            return value;
        }

        /// <summary>
        /// This stub gives only Default for a registered product and Unknown otherwise; Windows
        /// Installer also reports Advertised, or Absent for a product installed for another user.
        /// </summary>
        public MsiInstallState get_ProductState(string productCode) =>
            InstalledProducts.Read(productCode) != null ? MsiInstallState.msiInstallStateDefault : MsiInstallState.msiInstallStateUnknown;
    }
}
