/*
 * Keeps the user's chosen install root folders for 32-bit and 64-bit applications and the
 * workspaces folder, and saves them as XML under the local application data folder. The
 * constructor loads a snapshot from that file, or fills in defaults when there is no usable file.
 * When Program.Is64BitOperatingSystem is true, the root-folder setters reject a value that clashes
 * with the other bitness's default, its current selection or its existing installs: they show a
 * message and keep the old value. SaveSettings compares the working copy with the snapshot, writes
 * and re-reads the file, and tracks the outcome in NewAppUserDataSavedInFile. RedistributableFiles
 * matches a setup file against a fixed table, first by length and then by MD5 digest.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using MessageBox = System.Windows.Forms.MessageBox;
using System.Xml;
using System.Xml.Serialization;
using OBBEBEX.SESAMInstallationData;
using MainProg.Properties;

namespace MainProg
{
    /// <summary>
    /// Holds two copies of the settings: a working copy edited through the properties and the
    /// snapshot last read from the file. Comparing the two drives SaveSettings and
    /// IsConfigEqualToFile.
    /// </summary>
    [Localizable(false)]
    public sealed class ApplicationSettingsConfig : IDisposable
    {
        /// <summary>
        /// Appended straight after a Program Files path with no trailing separator, so it adds the
        /// separator on both sides and every default root ends in a backslash. Root-folder
        /// comparisons ignore case but not a trailing separator, so a value without the final
        /// backslash never counts as the default.
        /// </summary>
        private const string ProgFilesAppFolder = "\\OBBEBEX\\";
        private const string WorkspacesDefaultFolder = @"OBBEBEX\Workspaces";
        /// <summary>
        /// Working copy that the properties read and write. The constructor replaces it.
        /// </summary>
        private ApplicationSettingsUserData _appUserData = new ApplicationSettingsUserData();

        /// <summary>
        /// Snapshot of the file contents. It is null when the file is missing, when the profile
        /// folder can't be found, or when deserialization failed.
        /// </summary>
        private ApplicationSettingsUserData _appUserDataReadFromFile;
        private bool _disposed;

        /// <summary>
        /// Cleared by SaveSettings when the file still differs from the working copy after a save
        /// attempt, which forces a rewrite on the next call.
        /// </summary>
        internal bool NewAppUserDataSavedInFile = true;

        public ApplicationSettingsConfig()
        {
            // A missing file gives null, and so does a failed read, which also shows the exception
            // message.
            _appUserDataReadFromFile = ReadConfigrationFromXMLFile(UserAppConfigFile);
            if (_appUserDataReadFromFile == null)
            {
                _appUserData = new ApplicationSettingsUserData();
                // Only the working copy gets defaults. The snapshot stays null, so
                // UserAppDataFileIsNull is true and the two copies compare unequal.
                UseDefaultValues();
            }
            else
            {
                // A second deserialization yields a separate object from the snapshot, so later
                // edits to the working copy leave the snapshot as it was on disk.
                _appUserData = ReadConfigrationFromXMLFile(UserAppConfigFile);
            }
        }

        /// <summary>
        /// Built from the root of the drive holding the Windows folder, e.g. "C:\" +
        /// "OBBEBEX\Workspaces" gives "C:\OBBEBEX\Workspaces".
        /// </summary>
        private static string DefaultWorkspacesFolder => new DirectoryInfo(Environment.GetFolderPath(Environment.SpecialFolder.Windows) + "/").Root.FullName + WorkspacesDefaultFolder;

        /// <summary>
        /// Uses object.Equals on strings, which is an exact, case-sensitive comparison, unlike the
        /// root-folder checks. A null or empty stored value counts as not default, even though the
        /// getter then returns the default.
        /// </summary>
        internal bool SelectedWorkspacesFolderIsDefault => Equals(_appUserData.SelectedWorkspaceFolder, DefaultWorkspacesFolder);

        public string SelectedWorkspaceFolder
        {
            get
            {
                // A null or empty stored value falls back to the computed default, so callers
                // never get an empty path.
                return !string.IsNullOrEmpty(_appUserData.SelectedWorkspaceFolder) ? _appUserData.SelectedWorkspaceFolder : DefaultWorkspacesFolder;
            }
            // Stored as given with no checks, null included.
            set { _appUserData.SelectedWorkspaceFolder = value; }
        }

        public string SelectedRootFolder32Bits
        {
            // Returns the stored value unchecked. It can be null if the file lacked the element.
            get { return _appUserData.SelectedRootFolder32Bits; }
            set
            {
                // All checks run only on a 64-bit OS. Otherwise any value, null included, is
                // stored.
                if (Program.Is64BitOperatingSystem)
                {
                    if (DefaultDestFolder64Bits.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        MessageBox.Show(@"Error: You cannot use the default 64 bits folder for 32 bits applications", ApplicationConfigs.DialogProductText);
                        return;
                    }

                    // Calls Equals on the stored 64-bit folder, so that value must not be null
                    // here.
                    if (_appUserData.SelectedRootFolder64Bits.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        MessageBox.Show(@"You cannot use the same folder for 32 and 64 bits applications", ApplicationConfigs.DialogProductText);
                        return;
                    }

                    // Goes through each package collection in turn. It considers only collections
                    // marked 64-bit only and aborts at the first collection with an installed
                    // product whose install directory equals the new value.
                    foreach (var instPkgs in Program.AppConfig.MelvenixInstPkgs)
                    {
                        var prodList = new List<string>();
                        foreach (var instPkg in instPkgs.InstalledPackages)
                        {
                            // Products with an empty install directory are skipped. The comparison
                            // ignores case.
                            if (instPkg.UsedINSTALLDIR.Length > 0 &&
                                instPkgs.Product64BitsProp == InstallPackages.prod64bitsProp._64bitsOnly &&
                                instPkg.UsedINSTALLDIR.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                            {
                                prodList.Add("  " + instPkg.ProductNameInThisSetup);
                            }
                        }
                        if (prodList.Count > 0)
                        {
                            // The wording depends on the count. With two matches, for example, the
                            // message says "are already in use by these" and lists each name on
                            // its own line, indented two spaces.
                            var s = prodList.Count == 1 ? "Error: The selected folder for new 32 bit applications\n\t\"" + value + "\"\n\nis already in use by this installed 64 bits application:\n" + string.Join("\n", prodList.ToArray()) : "Error: The selected folder for new 32 bit applications\n\t\"" + value + "\"\n\nare already in use by these installed 64 bits applications:\n" + string.Join("\n", prodList.ToArray());
                            MessageBox.Show(s, ApplicationConfigs.DialogProductText);
                            return;
                        }
                    }
                }
                // Reached only when every check passed or the OS is not 64-bit. Each rejection
                // returns earlier, leaving the previous value in place.
                _appUserData.SelectedRootFolder32Bits = value;
            }
        }

        public string SelectedRootFolder64Bits
        {
            get { return _appUserData.SelectedRootFolder64Bits; }
            set
            {

                if (Program.Is64BitOperatingSystem)
                {
                    // Mirrors the 32-bit setter with the roles swapped.
                    if (DefaultDestFolder32Bits.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        MessageBox.Show(@"You cannot use the default 32 bits folder for 64 bits applications", ApplicationConfigs.DialogProductText);
                        return;
                    }
                    // Calls Equals on the stored 32-bit folder, so that value must not be null
                    // here.
                    if (_appUserData.SelectedRootFolder32Bits.Equals(value, StringComparison.InvariantCultureIgnoreCase))
                    {
                        MessageBox.Show(@"You cannot use the same folder for 32 and 64 bits applications", ApplicationConfigs.DialogProductText);
                        return;
                    }

                    // Unlike the 32-bit setter, this gathers matches across all collections before
                    // deciding, so one message lists every conflict. Conflicting installs here are
                    // those in collections not marked 64-bit only.
                    var prodList = new List<string>();
                    foreach (var instPkg in Program.AppConfig.MelvenixInstPkgs.SelectMany(instPkgs => instPkgs.InstalledPackages.Where(instPkg => instPkg.UsedINSTALLDIR.Length > 0 &&
                            instPkgs.Product64BitsProp != InstallPackages.prod64bitsProp._64bitsOnly &&
                            instPkg.UsedINSTALLDIR.Equals(value, StringComparison.InvariantCultureIgnoreCase))))
                    {
                        prodList.Add("  " + instPkg.ProductNameInThisSetup);
                    }
                    if (prodList.Count > 0)
                    {
                        var s = prodList.Count == 1 ? "Error: The selected folder for new 64 bit applications\n\t\"" + value + "\"\n\nis already in use by this installed 32 bits application:\n" + string.Join("\n", prodList.ToArray()) : "Error: The selected folder for new 64 bit applications\n\t\"" + value + "\"\n\nare already in use by these installed 32 bits applications:\n" + string.Join("\n", prodList.ToArray());
                        MessageBox.Show(s, ApplicationConfigs.DialogProductText);
                        return;
                    }
                }
                // Reached only when no check rejected the value.
                _appUserData.SelectedRootFolder64Bits = value;
            }
        }

        internal bool IsSelectedRootFolder32BitsDefault()
        {
            // Case-insensitive comparison. It calls Equals on the stored value, so that value must
            // not be null.
            return SelectedRootFolder32Bits.Equals(DefaultDestFolder32Bits, StringComparison.InvariantCultureIgnoreCase);
        }

        internal bool IsSelectedRootFolder64BitsDefault()
        {
            return SelectedRootFolder64Bits.Equals(DefaultDestFolder64Bits, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// On a 64-bit OS the 32-bit default lies under the x86 Program Files folder. Otherwise the
        /// 32-bit and 64-bit defaults are the same path.
        /// </summary>
        private static string DefaultDestFolder32Bits => Program.Is64BitOperatingSystem ? Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + ProgFilesAppFolder : Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + ProgFilesAppFolder;

        private static string DefaultDestFolder64Bits => Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles) + ProgFilesAppFolder;

        /// <summary>
        /// Counts installed products in collections not marked 64-bit only whose install directory
        /// equals the current 32-bit root, ignoring case. For example, three such products across
        /// two collections give 3.
        /// </summary>
        internal int NoOfInstalledProductsUsingSelected32BitsFolder()
        {
            var noOf32UserInst = 0;
            foreach (var instPkgs in Program.AppConfig.MelvenixInstPkgs)
            {
                noOf32UserInst += instPkgs.InstalledPackages.Where(instPkg => instPkg.UsedINSTALLDIR.Length > 0 &&
                    instPkgs.Product64BitsProp != InstallPackages.prod64bitsProp._64bitsOnly &&
                    instPkg.UsedINSTALLDIR.Equals(SelectedRootFolder32Bits, StringComparison.InvariantCultureIgnoreCase)).Count();
            }
            return noOf32UserInst;
        }

        /// <summary>
        /// Same count as the 32-bit version, but only over collections marked 64-bit only, compared
        /// with the current 64-bit root.
        /// </summary>
        internal int NoOfInstalledProductsUsingSelected64BitsFolder()
        {
            var noOf64UserInst = 0;
            foreach (var instPkgs in Program.AppConfig.MelvenixInstPkgs)
            {
                noOf64UserInst += instPkgs.InstalledPackages.Where(instPkg => instPkg.UsedINSTALLDIR.Length > 0 &&
                    instPkgs.Product64BitsProp == InstallPackages.prod64bitsProp._64bitsOnly &&
                    instPkg.UsedINSTALLDIR.Equals(SelectedRootFolder64Bits, StringComparison.InvariantCultureIgnoreCase)).Count();
            }
            return noOf64UserInst;
        }

        private static FileInfo UserAppConfigFile => UserAppConfigFilePathIsValid ? new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData) + "\\" + System.Windows.Forms.Application.CompanyName + "\\" + System.Windows.Forms.Application.ProductName + "\\userconfig.config") : null;

        private static bool UserAppConfigFilePathIsValid
        {
            get
            {
                try
                {
                    // GetFolderPath returns an empty string when the folder can't be resolved.
                    // That case and any exception both count as invalid.
                    return !string.IsNullOrEmpty(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData));
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Only shows a warning. SaveSettings calls it after every save attempt that gets past the
        /// early return.
        /// </summary>
        private static void UserAppConfigFileValidateDialog()
        {
            if (!UserAppConfigFilePathIsValid)
            {
                MessageBox.Show("Cannot save configuration in file!\n\nUnable to determine local user profile folder,\nthat is used in this configuration file path.");
            }
        }

        internal void SaveSettings()
        {
            // Writing is skipped while the last save reached the file and the working copy still
            // matches the snapshot.
            if (NewAppUserDataSavedInFile && _appUserData.Equals(_appUserDataReadFromFile))
            {
                return;
            }
            if (UserAppConfigFilePathIsValid)
            {
                // Writing returns false on any failure, so the flag reflects whether serialization
                // finished.
                NewAppUserDataSavedInFile = WriteUserConfigrationToXmlFile(_appUserData, UserAppConfigFile);
                // Re-reading makes the snapshot match what is actually on disk. A failed read
                // leaves it null.
                _appUserDataReadFromFile = ReadConfigrationFromXMLFile(UserAppConfigFile);
            }

            UserAppConfigFileValidateDialog();
            // When the re-read matches the working copy, the file is current and the flag keeps
            // the value from the write.
            if (_appUserData.Equals(_appUserDataReadFromFile)) return;
            // Checks the settings instance held by Program.AppConfig, not this object. When all of
            // its values are default and no file was read, nothing is treated as pending.
            if (Program.AppConfig.UserAppSettings.IsAllValuesDefault && Program.AppConfig.UserAppSettings.UserAppDataFileIsNull)
            {
                NewAppUserDataSavedInFile = true;
                return;
            }

            // Marks the file as stale, so the next call to SaveSettings writes it again.
            NewAppUserDataSavedInFile = false;
        }

        /// <summary>
        /// Returns true only when the folder exists or was created and serialization completed. A
        /// null target returns false with no message, and every other failure shows the exception
        /// message and returns false.
        /// </summary>
        [UsedImplicitly]
        private static bool WriteUserConfigrationToXmlFile(ApplicationSettingsUserData currentSettingsConfig, FileInfo saveFileName)
        {
            if (saveFileName != null)
            {
                var xmlSerializer = Program.CreateDefaultXmlSerializer(typeof(ApplicationSettingsUserData));

                // Indented UTF-8 output with each attribute on its own line. CloseOutput closes
                // the file stream when the writer is disposed.
                var writerSettings = new XmlWriterSettings
                {
                    NewLineOnAttributes = true,
                    Indent = true,
                    ConformanceLevel = ConformanceLevel.Auto,
                    CloseOutput = true,
                    CheckCharacters = true,
                    Encoding = Encoding.UTF8,
                    NamespaceHandling = NamespaceHandling.OmitDuplicates
                };


                try
                {
                    // Creates the parent folder first, because creating the writer on a path in a
                    // missing folder fails.
                    if (saveFileName.DirectoryName != null)
                    {
                        var dirName = new DirectoryInfo(saveFileName.DirectoryName);
                        if (!dirName.Exists)
                        {
                            dirName.Create();
                        }
                    }
                    else
                    {
                        MessageBox.Show("Unable to determine name of the file used to save this cusom configuration" + "\n" + "(" + saveFileName.FullName + ")", ApplicationConfigs.DialogProductText);
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, ApplicationConfigs.DialogProductText);
                    return false;
                }

                try
                {
                    // Serializing the whole object replaces the file's previous contents.
                    using (var xmlWriter = XmlWriter.Create(saveFileName.FullName, writerSettings))
                    {
                        xmlSerializer.Serialize(xmlWriter, currentSettingsConfig);
                    }
                    return true;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, ApplicationConfigs.DialogProductText);
                    return false;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns null for a null or missing file. After a failed deserialization it shows the
        /// message and also returns null, because invDate is still null.
        /// </summary>
        private static ApplicationSettingsUserData ReadConfigrationFromXMLFile(FileInfo xmlFileName)
        {
            if (xmlFileName != null && (xmlFileName.Exists))
            {
                var xmlSerializer = Program.CreateDefaultXmlSerializer(typeof(ApplicationSettingsUserData));
                ApplicationSettingsUserData invDate = null;
                try
                {
                    var readWriteoptions = new XmlReaderSettings
                    {
                        ConformanceLevel = ConformanceLevel.Auto,
                        CheckCharacters = true,
                    };

                    using (var reader = XmlReader.Create(xmlFileName.FullName, readWriteoptions))
                    {
                        invDate = (ApplicationSettingsUserData)xmlSerializer.Deserialize(reader);
                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message, ApplicationConfigs.DialogProductText);
                }
                return invDate;
            }
            return null;
        }

        /// <summary>
        /// Builds three heading-and-value pairs joined by newlines. Each heading starts with a
        /// space, each path is indented four spaces, and " (default)" is appended when the folder
        /// equals its default. For example, the first pair reads " 32 bits applictions installation
        /// directory:\n    &lt;path&gt; (default)".
        /// </summary>
        internal string CustomFoldersConfigurationString()
        {
            string customFolderConfigs;
            // The default check throws if the stored 32-bit folder is null.
            if (IsSelectedRootFolder32BitsDefault())
            {
                customFolderConfigs = "\u0020" + "32 bits applictions installation directory:" + "\n" + "    " + DefaultDestFolder32Bits + " (default)";
            }
            else
            {
                customFolderConfigs = "\u0020" + "32 bits applictions installation directory:" + "\n" + "    " + SelectedRootFolder32Bits;
            }

            if (IsSelectedRootFolder64BitsDefault())
            {
                customFolderConfigs = customFolderConfigs + "\n" + "\u0020" + "64 bits applictions installation directory:" + "\n" + "    " + DefaultDestFolder64Bits + " (default)";
            }
            else
            {
                customFolderConfigs = customFolderConfigs + "\n" + "\u0020" + "64 bits applictions installation directory:" + "\n" + "    " + SelectedRootFolder64Bits;
            }

            // This check is case-sensitive, so a path that differs from the default only in case
            // is shown without "(default)".
            if (SelectedWorkspacesFolderIsDefault)
            {
                customFolderConfigs = customFolderConfigs + "\n" + "\u0020" + "Workspaces folder :" + "\n" + "    " + DefaultWorkspacesFolder + " (default)";
            }
            else
            {
                customFolderConfigs = customFolderConfigs + "\n" + "\u0020" + "Workspaces folder :" + "\n" + "    " + SelectedWorkspaceFolder;
            }

            return customFolderConfigs;
        }

        /// <summary>
        /// Overwrites all three folders in the working copy only. The snapshot is left alone, so
        /// SaveSettings writes unless the file already holds the same values.
        /// </summary>
        internal void UseDefaultValues()
        {
            _appUserData.SelectedRootFolder32Bits = DefaultDestFolder32Bits;
            _appUserData.SelectedRootFolder64Bits = DefaultDestFolder64Bits;
            _appUserData.SelectedWorkspaceFolder = DefaultWorkspacesFolder;
        }

        /// <summary>
        /// True only when all three folders equal their defaults. It evaluates left to right and
        /// stops at the first false.
        /// </summary>
        internal bool IsAllValuesDefault => SelectedWorkspacesFolderIsDefault && IsSelectedRootFolder32BitsDefault() && IsSelectedRootFolder64BitsDefault();

        internal bool UserAppDataFileIsNull => _appUserDataReadFromFile == null;

        /// <summary>
        /// False when no file was read, even if every value is default.
        /// </summary>
        internal bool IsConfigEqualToFile => _appUserDataReadFromFile != null && _appUserDataReadFromFile.Equals(_appUserData);

        /// <summary>
        /// Safe to call more than once, because the flag makes later calls return at once. It only
        /// drops the working copy, so any property access after disposal fails on a null reference.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }
            if (disposing)
            {
                _appUserData = null;
            }

            _disposed = true;
        }
        public void Dispose()
        {
            Dispose(true);

        }
    }

    /// <summary>
    /// Fixed table of known setup files, each identified by exact byte length and MD5 digest.
    /// </summary>
    internal class RedistributableFiles
    {
        /// <summary>
        /// Each entry pairs a file length, a 16-byte digest and a display name. The length gives a
        /// cheap first match before the file is hashed.
        /// </summary>
        private readonly List<RedistributableFile> _redists = new List<RedistributableFile>
            {
                new RedistributableFile
                {
                    FileSize = 2707352L,
                    fileHash = new byte[]{0xce, 0x29, 0x22, 0xf8, 0x3f, 0xb4, 0xb1, 0x70, 0xaf, 0xfc, 0xe0, 0xea, 0x44, 0x8b, 0x10, 0x7b},
                    FileProductName = "Microsoft Visual C++ 2005 Redistributable"
                },
                new RedistributableFile
                {
                    FileSize = 3175832L,
                    fileHash = new byte[]{0x56, 0xea, 0xf4, 0xe1, 0x23, 0x7c, 0x97, 0x4f, 0x69, 0x84, 0xed, 0xc9, 0x39, 0x72, 0xc1, 0x23},
                    FileProductName = "Microsoft Visual C++ 2005 Redistributable (x64)"
                },
                new RedistributableFile
                {
                    FileSize = 19556328L,
                    fileHash = new byte[]{0x89,0xc6,0x8b,0x30,0xd4,0x02,0x9d,0x66,0x51,0x74,0xc5,0xd6,0x47,0x11,0x5c,0xae},
                    FileProductName = "Microsoft .NET Framework 4 KB2468871-v2 (x86)"
                },
                new RedistributableFile
                {
                    FileSize = 28640160L,
                    fileHash = new byte[]{0x1c,0x9a,0xa6,0xda,0xf3,0xdc,0xbf,0xfd,0x1b,0x07,0xc7,0x03,0x82,0x22,0x3a,0x19},
                    FileProductName = "Microsoft .NET Framework 4 KB2468871-v2 (x64)"
                },
                new RedistributableFile
                {
                    FileSize = 70374520L,
                    fileHash = new byte[]{0x73,0xac,0xa3,0x47,0xcc,0x32,0x75,0x46,0x23,0x36,0xc8,0x4d,0xd6,0xcd,0xfe,0xc9},
                    FileProductName = "Microsoft .NET Framework 4.03_KB2600211"
                }
            };

        /// <summary>
        /// Find returns the first entry with an equal length, or null, so a file of any other size
        /// is never opened. True only when the length and the MD5 digest both match. For example, a
        /// 2707352-byte file is hashed and compared only with the first entry.
        /// </summary>
        internal bool OverrideProductName(FileInfo setupFile)
        {
            var redist = _redists.Find(o => o.FileSize.Equals(setupFile.Length));
            return redist != null && redist.overrideProductName(setupFile);
        }
        internal class RedistributableFile
        {
            internal long FileSize { get; set; }
            internal string FileProductName { get; set; }
            /// <summary>
            /// Expected MD5 digest, compared byte by byte with SequenceEqual.
            /// </summary>
            internal byte[] fileHash { get; set; }

            internal bool OverrProductName(FileInfo fileInfo)
            {
                var fileInfoLen = fileInfo.Length;
                var fileSize = FileSize;
                return false;
            }
            /// <summary>
            /// Hashes the whole file through a read stream. Exceptions from opening or reading the
            /// file reach the caller. Returns true only on a full digest match, and FileProductName
            /// is not consulted.
            /// </summary>
            internal bool overrideProductName(FileInfo setupFile)
            {
                using (var md5 = MD5.Create())
                {
                    using (var stream = File.OpenRead(setupFile.FullName))
                    {
                        var md5Has = md5.ComputeHash(stream);
                        if (md5Has.SequenceEqual(fileHash))
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
    }
}
