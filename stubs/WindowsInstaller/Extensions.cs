// Stands in for the Windows Installer automation members that take or return objects. They are
// extension members in the global namespace so every caller sees them without a using directive,
// while the COM proxies they work on stay plain interfaces.
using WindowsInstaller;

public static class WindowsInstallerExtensions
{
    extension(Database db)
    {
        public View OpenView(string sql) => Com.Wrap<View>(new MsiView(Com.Impl<MsiDatabase>(db), sql));

        /// <summary>
        /// Indexed by the update count: SummaryInformation[14].
        /// </summary>
        public Indexer<SummaryInfo> SummaryInformation =>
            new Indexer<SummaryInfo>(updateCount => Com.Wrap<SummaryInfo>(new MsiSummaryInfo(Com.Impl<MsiDatabase>(db), updateCount)));
    }

    extension(View view)
    {
        public void Execute(Record parameters) => Com.Impl<MsiView>(view).Execute(parameters);

        public Record Fetch() => Com.Impl<MsiView>(view).Fetch();
    }

    extension(SummaryInfo summaryInfo)
    {
        /// <summary>
        /// Indexed by the property id, e.g. 7 Template, 9 revision number (package code).
        /// </summary>
        public Indexer<object> Property => new Indexer<object>(Com.Impl<MsiSummaryInfo>(summaryInfo).Property);
    }
}

namespace WindowsInstaller
{
    /// <summary>
    /// Gives a property that takes an index, which C# extension members cannot declare themselves.
    /// </summary>
    public sealed class Indexer<T>
    {
        private readonly System.Func<int, T> get;

        internal Indexer(System.Func<int, T> get)
        {
            this.get = get;
        }

        public T this[int index] => get(index);
    }
}
