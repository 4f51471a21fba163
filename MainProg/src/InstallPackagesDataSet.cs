/*
 * Holds the installer's product data in three typed DataTables: product groups, the products that
 * belong to each group, and how each product is installed. The constructor registers the three
 * tables, and each table declares its columns by name and type, so ReadXml can load XML whose
 * element names match these names. Each table builds its own row class, whose properties read a
 * column by name and turn a missing value into "" or false. A few string properties give null
 * instead, paired with an Is...Null check. Only InstallPackages has a primary key, on ProductName,
 * which FindByProductName looks up.
 */
using System;
using System.ComponentModel;
using System.Data;

namespace MainProg
{
    /// <summary>
    /// The product data: the application groups, the products of each group and how each product is
    /// installed. A column whose absence means something has an Is...Null method; other missing
    /// columns read as "" or false.
    /// </summary>
    [Localizable(false)]
    public class InstallPackagesDataSet : DataSet
    {
        /// <summary>
        /// Property initializers run before the constructor body, so all three tables exist when
        /// the constructor adds them to Tables.
        /// </summary>
        public ProductGroupsDataTable ProductGroups { get; } = new ProductGroupsDataTable();
        public ProductGroupPackagesDataTable ProductGroupPackages { get; } = new ProductGroupPackagesDataTable();
        public InstallPackagesDataTable InstallPackages { get; } = new InstallPackagesDataTable();

        public InstallPackagesDataSet()
        {
            // WriteXml uses DataSetName as the root element name when it writes the set as XML.
            DataSetName = "InstallPackagesDataSet";
            Tables.Add(ProductGroups);
            Tables.Add(ProductGroupPackages);
            Tables.Add(InstallPackages);
        }

        /// <summary>
        /// Adds one column of the given type per name, in the order given; a name the table already
        /// has makes Columns.Add throw a DuplicateNameException.
        /// </summary>
        private static void AddColumns(DataTable table, Type type, params string[] names)
        {
            foreach (var name in names)
            {
                table.Columns.Add(name, type);
            }
        }

        /// <summary>
        /// TypedTableBase lets callers enumerate this table as ProductGroupsRow values, which works
        /// only because the two overrides below make every row a ProductGroupsRow.
        /// </summary>
        public class ProductGroupsDataTable : TypedTableBase<ProductGroupsRow>
        {
            internal ProductGroupsDataTable()
            {
                TableName = "ProductGroups";
                AddColumns(this, typeof(string), "ProductGroup", "ProductGroupNameShort", "ProductGroupDescription",
                    "DbProductGroupCategory", "groupIconFile", "GroupIsMemberOfProductGroup");
                AddColumns(this, typeof(bool), "ShowAllApplicationsGroup");
            }

            protected override Type GetRowType() => typeof(ProductGroupsRow);

            /// <summary>
            /// NewRow and data loading call this; if it returned another row type, the typed
            /// enumeration's cast to ProductGroupsRow would fail.
            /// </summary>
            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new ProductGroupsRow(builder);
        }

        public class ProductGroupsRow : DataRow
        {
            internal ProductGroupsRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// "as string" turns DBNull into null and "??" turns that into "", so an empty cell and
            /// a missing one read the same.
            /// </summary>
            public string ProductGroup => this["ProductGroup"] as string ?? "";
            public string ProductGroupNameShort => this["ProductGroupNameShort"] as string ?? "";
            public string ProductGroupDescription => this["ProductGroupDescription"] as string ?? "";
            /// <summary>
            /// These three give null for a missing value, not "", so callers can tell a missing
            /// value from an empty one with the Is...Null methods below.
            /// </summary>
            public string DbProductGroupCategory => this["DbProductGroupCategory"] as string;
            public string groupIconFile => this["groupIconFile"] as string;
            public string GroupIsMemberOfProductGroup => this["GroupIsMemberOfProductGroup"] as string;
            /// <summary>
            /// "as bool?" gives null for DBNull, and null == true is false: a cell holding true
            /// reads true, while false or missing reads false.
            /// </summary>
            public bool ShowAllApplicationsGroup => this["ShowAllApplicationsGroup"] as bool? == true;

            /// <summary>
            /// DataRow.IsNull is true when the column has no value (DBNull) in this row.
            /// </summary>
            public bool IsDbProductGroupCategoryNull() => IsNull("DbProductGroupCategory");
            public bool IsgroupIconFileNull() => IsNull("groupIconFile");
            public bool IsGroupIsMemberOfProductGroupNull() => IsNull("GroupIsMemberOfProductGroup");
        }

        /// <summary>
        /// Pairs group names with product names by value only; no DataRelation or key ties it to
        /// the other tables, so a name with no match elsewhere is not rejected here.
        /// </summary>
        public class ProductGroupPackagesDataTable : TypedTableBase<ProductGroupPackagesRow>
        {
            internal ProductGroupPackagesDataTable()
            {
                TableName = "ProductGroupPackages";
                AddColumns(this, typeof(string), "ProductGroup", "ProductName");
                AddColumns(this, typeof(bool), "CoreProductInGroup");
            }

            protected override Type GetRowType() => typeof(ProductGroupPackagesRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new ProductGroupPackagesRow(builder);
        }

        public class ProductGroupPackagesRow : DataRow
        {
            internal ProductGroupPackagesRow(DataRowBuilder builder) : base(builder)
            {
            }

            public string ProductGroup => this["ProductGroup"] as string ?? "";
            public string ProductName => this["ProductName"] as string ?? "";
            public bool CoreProductInGroup => this["CoreProductInGroup"] as bool? == true;
        }

        public class InstallPackagesDataTable : TypedTableBase<InstallPackagesRow>
        {
            internal InstallPackagesDataTable()
            {
                TableName = "InstallPackages";
                AddColumns(this, typeof(string), "ProductName", "UpgradeCode", "ProductNamePlatformTwin", "ProductDescription", "Product64BitsProp",
                    "DbProductCategory", "SetupExeFilePath", "SetupExeFileArguments", "InstallFileCondition", "InstallRegistryCondition",
                    "ProductVersionOverride");
                AddColumns(this, typeof(bool), "UniqueProductCodeInEachVersion", "ProductNameContainsVersion", "UsesWorkspaceFolder",
                    "IncludeAllFilesInSetupFilesFolder", "RemoveSesamPrefixInName");
                // Makes ProductName unique and non-null, which Rows.Find needs; with the data
                // set's default CaseSensitive of false, two names that differ only in case also
                // break the constraint.
                PrimaryKey = new[] { Columns["ProductName"] };
            }

            /// <summary>
            /// Gives null when no row matches, because casting null keeps it null; the match
            /// ignores case, so "sesam explorer" finds "Sesam Explorer".
            /// </summary>
            public InstallPackagesRow FindByProductName(string productName) => (InstallPackagesRow)Rows.Find(productName);

            protected override Type GetRowType() => typeof(InstallPackagesRow);

            protected override DataRow NewRowFromBuilder(DataRowBuilder builder) => new InstallPackagesRow(builder);
        }

        public class InstallPackagesRow : DataRow
        {
            internal InstallPackagesRow(DataRowBuilder builder) : base(builder)
            {
            }

            /// <summary>
            /// As in the group rows, a missing string reads as ""; only ProductVersionOverride
            /// below gives null.
            /// </summary>
            public string ProductName => this["ProductName"] as string ?? "";
            public string UpgradeCode => this["UpgradeCode"] as string ?? "";
            public string ProductNamePlatformTwin => this["ProductNamePlatformTwin"] as string ?? "";
            public string ProductDescription => this["ProductDescription"] as string ?? "";
            public string Product64BitsProp => this["Product64BitsProp"] as string ?? "";
            public string DbProductCategory => this["DbProductCategory"] as string ?? "";
            public string SetupExeFilePath => this["SetupExeFilePath"] as string ?? "";
            public string SetupExeFileArguments => this["SetupExeFileArguments"] as string ?? "";
            public string InstallFileCondition => this["InstallFileCondition"] as string ?? "";
            public string InstallRegistryCondition => this["InstallRegistryCondition"] as string ?? "";
            /// <summary>
            /// Null when missing, unlike the other strings here; IsProductVersionOverrideNull tests
            /// for that case.
            /// </summary>
            public string ProductVersionOverride => this["ProductVersionOverride"] as string;
            public bool UniqueProductCodeInEachVersion => this["UniqueProductCodeInEachVersion"] as bool? == true;
            public bool ProductNameContainsVersion => this["ProductNameContainsVersion"] as bool? == true;
            public bool UsesWorkspaceFolder => this["UsesWorkspaceFolder"] as bool? == true;
            public bool IncludeAllFilesInSetupFilesFolder => this["IncludeAllFilesInSetupFilesFolder"] as bool? == true;
            public bool RemoveSesamPrefixInName => this["RemoveSesamPrefixInName"] as bool? == true;

            public bool IsProductVersionOverrideNull() => IsNull("ProductVersionOverride");
        }
    }
}
