/*
 * Static helpers for the installer UI and job handling: registry reads from one combined path,
 * matching product bitness to the OS, probing Excel's interop bitness, parsing product categories,
 * wrapping text by measured pixel width, and DPI-scaled dialog fonts. The job queue is also kept
 * here. JobInQueue describes one job, and JobsQueue holds a pending list and a processed list. The
 * expected order is Clear to set the mode, Add calls, then SortAndRearrange. After that, repeated
 * FirstInQueue reads each move one job to the processed list, and setLastJobSuccess then records
 * that job's outcome. The counting properties read the processed list afterwards.
 */
namespace MainProg
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;
    using Microsoft.Win32;

    using MainProg.Properties;

    using SetupConst;

    [Localizable(false)]
    public static class Utils
    {
        /// <summary>
        /// Splits at the last backslash into key and value name, e.g.
        /// "HKEY_LOCAL_MACHINE\Software\X\Ver" gives key "HKEY_LOCAL_MACHINE\Software\X" and value
        /// "Ver". The input needs at least one backslash, otherwise the Substring length becomes
        /// negative and throws.
        /// </summary>
        internal static object GetRegistryValueName(string regKeyAndValue)
        {
            string regValue = regKeyAndValue.Split('\\').Last();
            string regKey = regKeyAndValue.Substring(0, regKeyAndValue.Length - regValue.Length - 1);
            object regValueObj = Registry.GetValue(regKey, regValue, null);
            return regValueObj;
        }

        /// <summary>
        /// On a 64-bit OS every product except _32bitsOnly matches. On a 32-bit OS the condition
        /// rejects only _64bitsOnly.
        /// </summary>
        internal static bool ProductIsForThisOs(InstallPackages.prod64bitsProp this64BitsProp)
        {
            if (Program.Is64BitOperatingSystem)
            {
                if (!this64BitsProp.Equals(InstallPackages.prod64bitsProp._32bitsOnly))
                {
                    return true;
                }
            }
            else
            {
                if (this64BitsProp.Equals(InstallPackages.prod64bitsProp._32bitsOnly) || !this64BitsProp.Equals(InstallPackages.prod64bitsProp._64bitsOnly))
                {
                    return true;
                }
            }

            return false;
        }

        public static bool Exists32BitsExcelInterop
        {
            get
            {
                // Looks up the COM registration for Excel; a null type means no ProgID is
                // registered.
                Type excelType = Type.GetTypeFromProgID("Excel.Application");
                if (excelType == null)
                {
                    return false; // It's not installed.
                }

                Assembly asm = Assembly.ReflectionOnlyLoadFrom(excelType.Assembly.Location);
                if (asm == null)
                {
                    return false; // It's not installed.
                }

                PortableExecutableKinds peKind;
                ImageFileMachine machine;
                // Reads the PE header of the loaded assembly and reports true when its machine
                // value has the I386 flag set.
                asm.ManifestModule.GetPEKind(out peKind, out machine);
                return machine.HasFlag(ImageFileMachine.I386);
            }
        }

        /// <summary>
        /// Declaration order matters: JobInQueue.CompareTo sorts DnvsApp before Common before
        /// Redist.
        /// </summary>
        public enum EnumProductCategory
        {
            DnvsApp,
            Common,
            Redist
        }

        /// <summary>
        /// Product Category is DnvsApp, Common or Redist.
        /// </summary>
        /// <param name="categoryString">
        /// The category string.
        /// </param>
        /// <returns>
        /// The enum product category.
        /// </returns>
        public static EnumProductCategory GetprodCategory(string categoryString)
        {
            // The TryParse result is ignored, so a string that does not parse leaves cat at its
            // default, DnvsApp. For example "redist" in lower case returns DnvsApp because this
            // overload is case-sensitive. If an ArgumentException does occur, its message is shown
            // and it is rethrown as a plain Exception.
            EnumProductCategory cat;
            try
            {
                Enum.TryParse(categoryString, out cat);
            }
            catch (ArgumentException e)
            {
                MessageBox.Show(e.Message);
                throw new Exception(e.Message);
            }

            return cat;
        }

        /// <summary>
        /// Long text in controls must be wrapped.
        /// </summary>
        /// <param name="textToWrapAll">
        /// The text to wrap.
        /// </param>
        /// <param name="maxWith">
        /// The max with.
        /// </param>
        /// <param name="descrFont">
        /// The descr font.
        /// </param>
        /// <returns>
        /// The wrapped list of stings.
        /// </returns>
        internal static IEnumerable<string> WrapTextList(string textToWrapAll, int maxWith, Font descrFont)
        {
            var lines = new List<string>();
            // Splits only on '\n', so a preceding '\r' stays at the end of each part and is
            // measured with it.
            var newlineLines = textToWrapAll.Split(new[] { '\n' });
            foreach (var textToWrap in newlineLines)
            {
                var size = TextRenderer.MeasureText(textToWrap, descrFont);

                // Parts narrower than maxWith pass through unchanged; only wider ones are broken
                // into words.
                if (size.Width < maxWith)
                {
                    lines.Add(textToWrap);
                    continue;
                }

                var words = new List<string>();
                var iStart = 0;

                // Finds each parenthesised group lazily, so "(a) and (b)" gives two matches rather
                // than one spanning both.
                Match match = Regex.Match(textToWrap, @"\((.*?)\)");
                var tabChar = "";
                // A leading tab is skipped by starting at index 1 and is prefixed to every chunk
                // instead, so wrapped continuation lines keep the indent.
                if (textToWrap.StartsWith("\t"))
                {
                    tabChar = "\t";
                    iStart = 1;
                }

                for (Match mmatch = match; mmatch.Success; mmatch = mmatch.NextMatch())
                {
                    // Here we check the Match instance.
                    if (mmatch.Groups[1].Length > 15 && mmatch.Groups[1].Length < 50)
                    {
                        // Text between the previous position and the opening parenthesis (Index -
                        // 1) is split into words; iStart then jumps past the closing parenthesis.
                        words.AddRange(GetWords(tabChar + textToWrap.Substring(iStart, mmatch.Groups[1].Index - 1 - iStart)));
                        iStart = mmatch.Groups[1].Index + mmatch.Groups[1].Length + 1;
                        words.Add(tabChar + textToWrap.Substring(mmatch.Groups[1].Index - 1, mmatch.Groups[1].Length + 2));
                    }
                }

                // fetches the last rest of the string
                if (textToWrap.Substring(iStart, textToWrap.Length - iStart).Trim().Length > 0)
                {
                    words.AddRange(GetWords(tabChar + textToWrap.Substring(iStart, textToWrap.Length - iStart)));
                }

                var wordsToAdd = words.ToArray();

                var newLine = new StringBuilder(string.Empty);
                // Greedy fill: a word goes on the current line unless the measured width would
                // exceed maxWith, in which case the line is flushed. A single word wider than
                // maxWith still gets its own line and is never cut.
                foreach (var wordToAdd in wordsToAdd)
                {
                    if (newLine.Length == 0 || TextRenderer.MeasureText(newLine + wordToAdd, descrFont).Width > maxWith)
                    {
                        if (newLine.Length > 0)
                        {
                            lines.Add(newLine.ToString());
                        }

                        newLine = new StringBuilder(wordToAdd);
                        continue;
                    }

                    newLine.Append(" ");
                    newLine.Append(wordToAdd);
                }

                if (newLine.Length > 0)
                {
                    lines.Add(newLine.ToString());
                }
            }

            return lines;
        }

        /// <summary>
        /// The config fonts.
        /// </summary>
        /// <param name="form">
        /// The form.
        /// </param>
        internal static void ConfigureFonts(Form form)
        {
            Graphics graHor = form.CreateGraphics();
            // The scale factor is DPI relative to 96, e.g. 144 DPI gives 1.5, so a dialogFontsize
            // of 12 becomes an 8-point font. The Graphics is disposed before the loop because only
            // DpiX is needed.
            var s = graHor.DpiX / 96;
            graHor.Dispose();
            // Only direct children of the form are changed; controls nested in containers keep
            // their fonts unless another overload handles them. Each control keeps its style but
            // takes the system message-box font family.
            foreach (Control cobj in form.Controls)
            {
                Font f = cobj.Font;
                cobj.Font = new Font(SystemFonts.MessageBoxFont.Name, Program.dialogFontsize / s, f.Style, GraphicsUnit.Point);
            }
        }

        internal static void ConfigureFont(Label label, Form form)
        {
            Graphics graHor = form.CreateGraphics();
            var s = graHor.DpiX / 96;
            graHor.Dispose();

            // Unlike the other overloads, this one does not carry over the label's style, so the
            // new font has the default style.
            label.Font = new Font(SystemFonts.MessageBoxFont.Name, Program.dialogFontsize / s, GraphicsUnit.Point);
        }

        /// <summary>
        /// Same scaling as the form overload, but applied to the group box's children; the form
        /// only supplies the Graphics for the DPI value.
        /// </summary>
        internal static void ConfigureFonts(GroupBox groupBox, Form form)
        {
            Graphics graHor = form.CreateGraphics();
            var s = graHor.DpiX / 96;
            graHor.Dispose();
            foreach (Control cobj in groupBox.Controls)
            {
                Font f = cobj.Font;
                cobj.Font = new Font(SystemFonts.MessageBoxFont.Name, Program.dialogFontsize / s, f.Style, GraphicsUnit.Point);
            }
        }

        private static IEnumerable<string> GetWords(string instr)
        {
            // Splitting on single spaces gives empty entries where spaces are doubled.
            return instr.Split(' ');
        }

        /// <summary>
        /// Class is used by jobsQueue.
        /// </summary>
        internal class JobInQueue : IEquatable<JobInQueue>, IComparable
        {
            private JobItemInWork.InstallAction _installAction;
            internal int ProductIndex;
            internal int InstalledIndex;
            internal string ProductNameInThisSetup;
            internal string NodeTag;
            internal int NodeIndex;
            internal bool LastProductInQueue;
            internal bool LastButOneProductInQueue;
            internal EnumProductCategory ProdCategory;

            internal JobInQueue()
            {
                // New jobs start as Unknown and not successful until setLastJobSuccess sets them.
                _installAction = JobItemInWork.InstallAction.Unknown;
                Success = false;
            }

            internal JobItemInWork.InstallAction InstallAction
            {
                get
                {
                    return this._installAction;
                }

                set
                {
                    this._installAction = value;
                }
            }

            internal bool Install
            {
                get
                {
                    // True unless the action value has the Uninstall bit; the default Unknown
                    // counts as install here.
                    return _installAction.HasFlag(JobItemInWork.InstallAction.Uninstall) == false;
                }
            }

            internal bool Success { get; set; }

            /// <summary>
            /// Resolves the package by ProductIndex, so the index must be valid in
            /// MelvenixInstPkgs.
            /// </summary>
            internal InstallPackages JinstallPackage => Program.AppConfig.MelvenixInstPkgs[ProductIndex];

            /// <summary>Indicates whether the current object is equal to another object of the same type.</summary>
            /// <returns>true if the current object is equal to the <paramref name="other" /> parameter; otherwise, false.</returns>
            /// <param name="other">An object to compare with this object.</param>
            public bool Equals(JobInQueue other)
            {
                // A null NodeTag on either side makes two jobs unequal, even a job compared with
                // itself. This check runs before the mode is looked at, so install jobs also need
                // a tag.
                if (this.NodeTag == null || other.NodeTag == null)
                {
                    return false;
                }

                // The mode of this job picks the identity: install jobs match on category and
                // ProductIndex, uninstall jobs on category and NodeTag.
                if (this.Install)
                {
                    if (this.ProdCategory.Equals(other.ProdCategory) && this.ProductIndex.Equals(other.ProductIndex))
                    {
                        return true;
                    }
                }
                else
                {
                    if (this.ProdCategory.Equals(other.ProdCategory) && this.NodeTag.Equals(other.NodeTag))
                    {
                        return true;
                    }
                }

                return false;
            }

            /// <summary>
            /// Orders jobs by category, then product index, then product name; 1 when the other
            /// object is not a JobInQueue.
            /// </summary>
            public int CompareTo(object other)
            {
                if (other is JobInQueue)
                {
                    // other is typed as object, so this resolves to object.Equals and returns 0
                    // early only for the very same instance; the field comparison below handles
                    // the rest.
                    if (this.Equals(other))
                    {
                        return 0;
                    }

                    var otherInstallPkg = other as JobInQueue;

                    var equalCategory = this.ProdCategory.Equals(otherInstallPkg.ProdCategory);
                    var equalIndex = this.ProductIndex.Equals(otherInstallPkg.ProductIndex);
                    var equalName = this.ProductNameInThisSetup.Equals(otherInstallPkg.ProductNameInThisSetup);

                    if (equalCategory)
                    {
                        if (equalIndex)
                        {
                            if (equalName)
                            {
                                return 0;
                            }

                            return string.Compare(this.ProductNameInThisSetup, otherInstallPkg.ProductNameInThisSetup, StringComparison.Ordinal);
                        }

                        // E.g. (Common, index 3) sorts before (Redist, index 1), because category
                        // is compared first; the index decides only within one category.
                        return this.ProductIndex.CompareTo(otherInstallPkg.ProductIndex);
                    }

                    return this.ProdCategory.CompareTo(otherInstallPkg.ProdCategory);
                }

                return 1;
            }
        }

        /// <summary>
        /// Jobs in queue.
        /// </summary>
        internal class JobsQueue
        {
            /// <summary>
            /// Jobs still waiting. FirstInQueue moves them one at a time into
            /// _processedItemInQueue.
            /// </summary>
            private List<JobInQueue> _jobInQueue;

            /// <summary>
            /// The jobs already taken from the queue.
            /// </summary>
            private readonly List<JobInQueue> _processedItemInQueue;

            internal bool setLastJobSuccess
            {
                set
                {
                    // Writes to the most recently taken job, so it must follow a FirstInQueue
                    // read; with nothing processed, Last throws.
                    _processedItemInQueue.Last().Success = value;
                }
            }

            /// <summary>
            /// Moves the first item in queue to the processed items.
            /// </summary>
            private void RemoveFirstItemInQueue()
            {
                if (_jobInQueue != null && _jobInQueue.Count > 0)
                {
                    // GetRange(0, 1) moves exactly the head item across before it is removed from
                    // the pending list.
                    _processedItemInQueue.AddRange(_jobInQueue.GetRange(0, 1));
                    _jobInQueue.RemoveAt(0);
                }
            }

            /// <summary>
            /// This is when a restart is required during an installation on after reboot.
            /// </summary>
            internal void RevertRemoveFirstItemInQueue()
            {
                // Puts the most recently taken job back at the front, so the next FirstInQueue
                // read returns it again.
                if (_jobInQueue != null && _processedItemInQueue.Count > 0)
                {
                    _jobInQueue.Insert(0, _processedItemInQueue.Last());
                    _processedItemInQueue.RemoveAt(_processedItemInQueue.Count - 1);
                }
            }

            /// <summary>
            /// Gets the first in queue.
            /// </summary>
            internal JobInQueue FirstInQueue
            {
                get
                {
                    // Reading this property has a side effect: each read takes one job. With the
                    // pending list empty, nothing moves and the last processed job is returned
                    // again; with both lists empty, Last throws.
                    this.RemoveFirstItemInQueue();
                    return this._processedItemInQueue.Last();
                }
            }

            /// <summary>
            /// Gets the jobs
            /// </summary>
            internal List<JobInQueue> Jobs
            {
                get
                {
                    // Returns the live list, so changes by callers alter the queue itself.
                    return this._jobInQueue;
                }
            }

            internal void SortAndRearrange()
            {
                // Sorts through JobInQueue.CompareTo, which orders by category, then ProductIndex,
                // then name.
                this._jobInQueue.Sort();
            }

            /// <summary>
            /// Returns true if any processed products failed.
            /// </summary>
            internal bool AnyErrorsInProcessedJobs
            {
                get
                {
                    if(this._processedItemInQueue.Count == 0)
                    {
                        return false; // skip if no of products are 0
                    }

                    return this._processedItemInQueue.Any(o => !o.Success);
                }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="JobsQueue"/> class.
            /// </summary>
            internal JobsQueue()
            {
                this._jobInQueue = new List<JobInQueue>();
                this._processedItemInQueue = new List<JobInQueue>();
            }

            /// <summary>
            /// Clear the Job in Queue.
            /// </summary>
            internal void Clear(bool prepareForInstallation)
            {
                this._jobInQueue.Clear();
                this._processedItemInQueue.Clear();
                // The queue-wide mode set here is what JobItemInWork reads to choose install or
                // uninstall commands.
                this.InstallAction = prepareForInstallation;
            }

            internal void AddInstallProduct(JobInQueue newJobInQueue)
            {
                if (this._jobInQueue == null)
                {
                    this._jobInQueue = new List<JobInQueue>();
                }

                // Duplicates are found by ProductIndex alone, whatever the category.
                if (this._jobInQueue.Any(o => o.ProductIndex.Equals(newJobInQueue.ProductIndex)))
                {
                    return;
                }

                this._jobInQueue.Add(newJobInQueue);
            }

            internal void AddUninstallProduct(JobInQueue newJobInQueue)
            {
                if (this._jobInQueue == null)
                {
                    this._jobInQueue = new List<JobInQueue>();
                }

                // Contains goes through JobInQueue.Equals, so duplicates depend on category and
                // ProductIndex or NodeTag. A job with a null NodeTag is never treated as a
                // duplicate.
                if (this._jobInQueue.Contains(newJobInQueue))
                {
                    return;
                }

                this._jobInQueue.Add(newJobInQueue);
            }

            public int Count()
            {
                // Counts only pending jobs; processed ones are excluded.
                return this._jobInQueue.Count();
            }

            /// <summary>
            /// Valid after all jobs are processed
            /// </summary>
            public int NoOfProductsTotal => this._jobInQueue.Count + this._processedItemInQueue.Count;

            /// <summary>
            /// Valid after all jobs are processed
            /// </summary>
            public int NoOfProductsSuccessfulInstall => this._processedItemInQueue.FindAll(o => o.Success && o.InstallAction.HasFlag(JobItemInWork.InstallAction.Install)).Count;

            /// <summary>
            /// Valid after all jobs are processed
            /// </summary>
            public int NoOfProductsSuccessfulUninstall => this._processedItemInQueue.FindAll(o => o.Success && o.InstallAction.HasFlag(JobItemInWork.InstallAction.Uninstall)).Count;

            /// <summary>
            /// Valid after all jobs are processed
            /// </summary>
            public int NoOfProductsInstallFailed => this._processedItemInQueue.FindAll(o => !o.Success).Count;

            /// <summary>
            /// Counts successful jobs whose action is exactly Upgrade.
            /// </summary>
            public int NoOfProductsUpgrade => this._processedItemInQueue.FindAll(o => o.Success && o.InstallAction == JobItemInWork.InstallAction.Upgrade).Count;

            public int NoOfProductsDowngrade => this._processedItemInQueue.FindAll(o => o.Success && o.InstallAction.HasFlag(JobItemInWork.InstallAction.Downgrade)).Count;

            /// <summary>
            /// Set only through Clear; true means the queue was prepared for installation.
            /// </summary>
            internal bool InstallAction
            {
                get; private set;
            }
        }
    }
}
