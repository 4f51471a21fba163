using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Xml.Serialization;

namespace MainProg
{
    /// <summary>
    /// The contents of the package on the medium: its name, creation date and the applications it
    /// holds with their version and release status, read from the package contents file.
    /// </summary>
    [Localizable(false)]
    public class CreatedPackageConfiguration
    {
        [Flags]
        public enum PkgStatusValue
        {
            None = 0,
            Release = 1,
            InAcceptance = 2,
            NoMatchForSearchCriteria = 4
        }

        public enum SesamDorVversion
        {
            V_version,
            D_version
        }

        [XmlRoot("packageContents")]
        public class PackageContents
        {
            public string packageName;
            [XmlElement(DataType = "date")]
            public DateTime creationDate;
            public List<includedProduct> includedApplication = new List<includedProduct>();
        }

        public class includedProduct
        {
            [XmlAttribute]
            public string productName;
            [XmlAttribute]
            public string productVersion;
            [XmlAttribute]
            public string dorVversion;
            [XmlAttribute]
            public PkgStatusValue PackageStatus;

            internal string PackageStatusToString()
            {
                return PackageStatus.ToString();
            }
        }

        internal readonly PackageContents packageContets;

        private CreatedPackageConfiguration(PackageContents contents)
        {
            packageContets = contents;
        }

        internal DateTime CreationDate => packageContets.creationDate;

        internal bool IsEmpty => packageContets.includedApplication.Count == 0;

        /// <summary>
        /// Null when the medium has no package contents file.
        /// </summary>
        internal static CreatedPackageConfiguration Read(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return null;
            }
            using (var reader = File.OpenRead(fileName))
            {
                return new CreatedPackageConfiguration((PackageContents)Program.CreateDefaultXmlSerializer(typeof(PackageContents)).Deserialize(reader));
            }
        }

        /// <summary>
        /// "D" marks a development version; anything else is a released version.
        /// </summary>
        internal static SesamDorVversion GetSesamDorVversion(string dorVversion)
        {
            return string.Equals(dorVversion, "D", StringComparison.InvariantCultureIgnoreCase) ? SesamDorVversion.D_version : SesamDorVversion.V_version;
        }
    }
}
