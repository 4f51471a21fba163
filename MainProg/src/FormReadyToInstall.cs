/*
 * Runs the install page of the wizard: it lists the queued jobs as tree nodes, starts and stops
 * the install loop, shows progress icons and text, and writes a final summary. The constructor
 * hands the form's UI methods to a ThreadDelegates instance as callbacks and registers both in
 * workProsess, so job code reaches the controls through those delegates. One button acts as Start,
 * Stop, Continue, Retry or Finish, depending on its text and on the ThreadDel flags
 * BreakInstallLoop, RunInstallActionStarted and ResumeInstallLoopEnabled. ProductNode is a tree
 * node whose package data, icon and tooltip are read from Program.AppConfig.MelvenixInstPkgs by
 * index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace MainProg
{
    [Localizable(false)]
    public partial class FormReadyToInstall : Form
    {
        /// <summary>
        /// Holds the run flags shared by the buttons, ThreadFinished and FormClosing, plus the
        /// callback slots that the constructor fills.
        /// </summary>
        internal readonly ThreadDelegates ThreadDel = new ThreadDelegates();
        /// <summary>
        /// The node whose icon and text the status callbacks change; SelectNodeInFocus sets it, and
        /// RotateProductIconOnJobList reads it without a null check, so a node must be selected
        /// before rotation starts.
        /// </summary>
        private TreeNode _nodeInWork;
        /// <summary>
        /// Set once Start is clicked or a check changes during a run; Back then reloads the package
        /// configuration in the background before closing, instead of closing at once.
        /// </summary>
        private bool _installConfigChanged;
        /// <summary>
        /// Set by Back; the Enter handler copies it to the application-wide wait cursor.
        /// </summary>
        private bool _refreshingConfiguration;

        /// <summary>
        /// Write-only: every status message goes through here so silent runs also get it as output.
        /// </summary>
        private string updateStatusLabelText 
        {
            set 
            {
            // In silent mode the text is also written to Program.writeToOutput, so it is not only
            // shown in the text box.
            if (Program.commandArguments.SILENT_INSTALL)
                {
                    Program.writeToOutput.WriteLine(value);
                }
                textBoxStatusInstall.Text = value;
            }
        }

        public FormReadyToInstall()
        {
            InitializeComponent();
        
            // Must follow InitializeComponent, because it works on controls that only exist after
            // that call.
            Utils.ConfigureFonts(this);

            // Two slots point at ThreadDel's own methods; the others point at this form's methods
            // that touch controls.
            ThreadDel.m_DelegateGetProcessExitStatus = ThreadDel.GetProcessExitStatus;
            ThreadDel.m_UpdateJobStatus = ThreadDel.UpdateJobStatus;
            ThreadDel.m_DelegateGetInstallSummary = GetInstallSummary;
            ThreadDel.m_DelegateTreadFinished = ThreadFinished ;
            ThreadDel.m_DelegateRotateProductIconOnJobList = RotateProductIconOnJobList ;
            ThreadDel.m_DelegateSetNodeStatusIcon = SetNodeStatusIcon;
            ThreadDel.m_DelegateSetNodeText = SetNodeText;
            ThreadDel.m_DelegateSetNodeInFocus = SelectNodeInFocus;

            // The static workProsess fields let job code find this form and its ThreadDel.
            workProsess.m_form = this;
            workProsess.m_td = ThreadDel;
        }

        private void SelectNodeInFocus(int selectNodeIndex)
        {
            // The index is a position in Nodes, matching job.NodeIndex from
            // FillProductsInstallStatusNodes; an index outside the node count throws.
            bufferedTreeViewProductsToInstallStatus.SelectedNode = bufferedTreeViewProductsToInstallStatus.Nodes[selectNodeIndex];
            _nodeInWork = bufferedTreeViewProductsToInstallStatus.SelectedNode;
        }

        internal void GetInstallSummary()
            {
            // Silent runs start the text on a new line as a summary; interactive runs label it as
            // a status.
            string sum = Program.commandArguments.SILENT_INSTALL ? "\nSummary: " : "Status: ";

            // All jobs succeeded. Example: 3 of 3 gives "Status: Successfully installed 3
            // applications"; 0 of 0 reports that nothing was installed or upgraded.
            if (Program.JobsInQueueQ.NoOfProductsSuccessfulInstall == Program.JobsInQueueQ.NoOfProductsTotal) 
                {
                    if (Program.JobsInQueueQ.NoOfProductsTotal==0)
                        sum += "No products were installed or upgraded";
                    else
                        sum += "Successfully installed " + Program.JobsInQueueQ.NoOfProductsSuccessfulInstall + " application" + (Program.JobsInQueueQ.NoOfProductsSuccessfulInstall != 1 ? "s" : "");
                }
            else
                {
                    // Reached only when the success count differs from the total.
                    if (Program.JobsInQueueQ.NoOfProductsTotal == 0)
                    {
                        sum += "No products were installed";
                    }
                    else
                    {
                        // Example: 2 succeeded, 1 upgrade, no downgrade, 1 failed gives
                        // "Successfully installed 2 applications and upgraded 1 application. 1
                        // setup failed. ".
                        sum += "Successfully installed " + Program.JobsInQueueQ.NoOfProductsSuccessfulInstall + " application" + (Program.JobsInQueueQ.NoOfProductsSuccessfulInstall != 1 ? "s" : "");
                        if (Program.JobsInQueueQ.NoOfProductsUpgrade > 0)
                        {
                            // When downgrades follow, the upgrade part is joined with a comma so
                            // that "and" goes before the downgrade part.
                            if (Program.JobsInQueueQ.NoOfProductsDowngrade == 0)
                            {
                                sum += " and upgraded " + Program.JobsInQueueQ.NoOfProductsUpgrade + " application";
                            }
                            else
                            {
                                sum += ", upgraded " + Program.JobsInQueueQ.NoOfProductsUpgrade + " application";
                            }
                            if (Program.JobsInQueueQ.NoOfProductsUpgrade != 1)
                            {
                                sum += "s";
                            }
                        }
                        if (Program.JobsInQueueQ.NoOfProductsDowngrade > 0)
                        {
                            sum += " and downgraded " + Program.JobsInQueueQ.NoOfProductsDowngrade + " application";
                            if (Program.JobsInQueueQ.NoOfProductsDowngrade != 1)
                            {
                                sum += "s";
                            }
                        }
                        sum += ". ";

                        // One failure uses the singular text, more than one the plural; zero adds
                        // nothing.
                        int nPplixExChange = Program.JobsInQueueQ.NoOfProductsInstallFailed;
                        if (nPplixExChange > 1)
                            sum += nPplixExChange + " setups failed. ";
                        if (nPplixExChange == 1)
                            sum += "1 setup failed. ";
                    }
                }
            // These suffixes are added after either branch, so a stopped or reboot-pending state
            // also shows on a full success.
            if (ThreadDel.BreakInstallLoop)
                sum += " (Stopped)";

            if (Program.ErrorSuccessRebootRequired)
                sum += " (Reboot to complete)";

            // Moves focus to the action button so it can take the next Enter key after the
            // summary.
            buttonStartAction.Focus();
            updateStatusLabelText = sum;
        }

        /// <summary>
        /// Callback run when a job thread ends; it either pauses after a stop request, starts the
        /// next job, or moves the page to its finished state.
        /// </summary>
        private void ThreadFinished(bool lastButOneProductInQueue)
        {
            // A stop was requested: on the first pass the buttons come back, the text becomes
            // Continue, and ResumeInstallLoopEnabled is set so the next Start click resumes
            // instead of stopping.
            if (ThreadDel.BreakInstallLoop)
            {
                if(!ThreadDel.ResumeInstallLoopEnabled)
                {
                    ControlBox = true;
                    buttonStartAction.Text = "Continue";
                    buttonStartAction.Enabled = true;
                    buttonCancel.Enabled = true;
                    buttonBack.Enabled = true;
                    ThreadDel.BreakInstallLoop = false;
                    ThreadDel.ResumeInstallLoopEnabled = true;
                }

                // When the last item is to be retried, the button reads Retry instead of Continue.
                if (ThreadDel.RetryLastItem)
                {
                    buttonStartAction.Text = "Retry";
                    return;
                }
            }

            else if (ThreadDel.StartToDoJobs(true))
            {
                // A break set while StartToDoJobs ran ends the run with Finish and clears the
                // flag.
                if (ThreadDel.BreakInstallLoop)
                {
                    ControlBox = true;
                    buttonStartAction.Text = "Finish";
                    labelReadyToInstallTheSelectedApplications.Visible = false;
                    buttonBack.Enabled = true;
                    buttonCancel.Enabled = true;
                    ThreadDel.BreakInstallLoop = false;
                    return;
                }

                // With only one job left the button is disabled, so the last job cannot be
                // stopped; Start applies the same rule to a queue of one or fewer.
                if (lastButOneProductInQueue)
                {
                    buttonStartAction.Enabled = false;
                }
            }
            else
            {
                // No further job was started: the page switches to Finish and
                // RunInstallActionStarted is cleared, so FormClosing no longer blocks closing.
                ControlBox = true;
                buttonStartAction.Text = "Finish";
                buttonStartAction.Enabled = true;
                buttonStartAction.Select();
                buttonCancel.Enabled = true;
                buttonBack.Enabled = true;
            
                ThreadDel.RunInstallActionStarted = false;
                ThreadDel.BreakInstallLoop = false;

                // Only sets the program-wide error flag; it is never cleared here.
                if (Program.JobsInQueueQ.AnyErrorsInProcessedJobs)
                {
                    Program.BAnyInstallerErrors = true;
                }
            }
        }
        
        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // Stores the location so the next dialog can open at the same place; the form uses a
            // manual start position.
            Program.CurrentDialogPosition = Location;
            // FormClosing cancels this while a run is active and not paused.
            Close();
        }

        private void FormWelcome_Shown(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Disabling all three buttons first stops further clicks while the page closes or the
        /// worker runs; the worker must not be started twice while busy.
        /// </summary>
        private void buttonBack_Click(object sender, EventArgs e)
        {
            _refreshingConfiguration = true;
            buttonBack.Enabled = false;
            buttonCancel.Enabled = false;
            buttonStartAction.Enabled = false;
            Program.NextDlg = Program.NextDialog.ApplicationSelection;
            Program.CurrentDialogPosition = Location;
            // Once an install has started, the package state is reread on the background worker
            // and the form closes from RunWorkerCompleted; otherwise it closes at once.
            if (_installConfigChanged)
            {
                UseWaitCursor = true;
                backgroundWorkerReadyToInstall.RunWorkerAsync();
            }
            else
            {
                Close();
            }
        }

        private void FormReadyToInstall_Load(object sender, EventArgs e)
        {
            FillProductsInstallStatusNodes();        
        }

        internal void FillProductsInstallStatusNodes()
        {
            // Sorting first makes the tree order match the queue order, so each job.NodeIndex is
            // the position of its node.
            Program.JobsInQueueQ.SortAndRearrange();

            foreach (Utils.JobInQueue job in Program.JobsInQueueQ.Jobs)
            {
                var node = new TreeNode(job.ProductNameInThisSetup);
                node.Name = job.ProductNameInThisSetup;
                // The tag holds the product index as a string, not a number.
                node.Tag = job.ProductIndex.ToString();
                // Nodes.Add returns the new node's position, which SelectNodeInFocus later uses to
                // find it.
                job.NodeIndex = bufferedTreeViewProductsToInstallStatus.Nodes.Add(node);
            }

            // Every node starts with the Selected state icon.
            foreach (TreeNode node in bufferedTreeViewProductsToInstallStatus.Nodes)
          {
                node.StateImageIndex = (int)JobListStatusIcon.Selected;
            }
            // In silent mode the run starts by itself while the form is still loading.
            if (Program.commandArguments.SILENT_INSTALL)
            {
                buttonStartAction.PerformClick();
            }
        }

        private void buttonStartAction_Click(object sender, EventArgs e)
        {
            // Hiding the control box removes the title-bar close button while jobs may run.
            ControlBox = false;
            _installConfigChanged = true;
            
            // Closes when the button reads Finish, or when a started run has an empty queue and no
            // stop pending (&& binds tighter than ||).
            if (buttonStartAction.Text == "Finish" ||
                ThreadDel.RunInstallActionStarted && Program.JobsInQueueQ.Count() == 0 && !ThreadDel.BreakInstallLoop)
            {
                Close();
                return;
            }
            // A run is active and not paused, so this click means Stop; ThreadFinished reacts to
            // the flag when the current job ends.
            if (ThreadDel.RunInstallActionStarted && !ThreadDel.ResumeInstallLoopEnabled)
            {
                ThreadDel.BreakInstallLoop = true;
                ThreadDel.ResumeInstallLoopEnabled = false;
                buttonStartAction.Text = "Stopping";
                buttonBack.Enabled = false;
                buttonCancel.Enabled = false;
                return;
            }

            // A stop is still pending, so clicks are ignored until ThreadFinished clears it.
            if (ThreadDel.BreakInstallLoop)
            {
                return;
            }
            // While Program.isMsiexec_running reports true, only a message is shown and no run
            // starts.
            if (Program.isMsiexec_running())
            {
                updateStatusLabelText = "Microsoft Windows installer is already running. Please wait.";
                return;
            }
            buttonBack.Enabled = false;
            buttonCancel.Enabled = false;

            // Resume is cleared so the next click on the same button is taken as Stop.
            ThreadDel.BreakInstallLoop = false;
            ThreadDel.RunInstallActionStarted = true;
            ThreadDel.ResumeInstallLoopEnabled = false;
            buttonStartAction.Text = "Stop";
            // With one job or none there is nothing to stop between jobs, so the button is
            // disabled.
            if(Program.JobsInQueueQ.Count() <=1)
            {
                buttonStartAction.Enabled = false;
            }
            updateStatusLabelText = "Status: Installing ...";
            ThreadDel.StartToDoJobs(true);
        }

        /// <summary>
        /// Write-only: selects, focuses and scrolls to the node; a null value throws at
        /// EnsureVisible.
        /// </summary>
        private TreeNode SelectNodeIndex
        {
            set 
            {
                _nodeInWork = value;
                bufferedTreeViewProductsToInstallStatus.SelectedNode = value;
                bufferedTreeViewProductsToInstallStatus.Focus();
                bufferedTreeViewProductsToInstallStatus.SelectedNode.EnsureVisible();
            }
        }

        /// <summary>
        /// Callback after a job; nodeIndex is a state image index, not a node position. It records
        /// success in the queue and sets the out-of-disk flag, which is never cleared here.
        /// </summary>
        private void SetNodeStatusIcon(int nodeIndex, bool jobSuccess, bool outOfDiscSpace)
        {
            Program.JobsInQueueQ.setLastJobSuccess = jobSuccess;
            if ( outOfDiscSpace )
            {
                Program.OutOfDiscSpace = true;
            }
            if (!Equals(_nodeInWork, null))
            {
                _nodeInWork.StateImageIndex = nodeIndex;
            }
        }

        /// <summary>
        /// The values must match the order of imageList1's images, 0 to 11, because they are used
        /// directly as state image indices.
        /// </summary>
        internal enum JobListStatusIcon
        {
            Selected,
            InOrder,
            NotInOrder ,
            Warning,
            Rotate1,
            Rotate2,
            Rotate3,
            Rotate4,
            Rotate5,
            Rotate6,
            Rotate7,
            Rotate8
        }

        private void SetNodeText(string nodeText)
        {
           if (!Equals(_nodeInWork, null))
            {
                _nodeInWork.Text = nodeText;
            }
        }

        /// <summary>
        /// Cycles the node's icon through Rotate1..Rotate8 (4..11). Example: right from 11 wraps to
        /// 4, left from 4 wraps to 11, and a first call or any icon below 4 restarts at 4. An index
        /// above 11 goes to 4 when turning right and to 11 when turning left.
        /// </summary>
        private void RotateProductIconOnJobList(bool rotateRight, bool firstRotateIcon)
        {
            int imgIndex = _nodeInWork.StateImageIndex;

            if (firstRotateIcon || imgIndex < (int)JobListStatusIcon.Rotate1)
            {
                imgIndex = (int) JobListStatusIcon.Rotate1;
            }
            else
            {
                if (rotateRight)
                {
                    if (imgIndex < (int)JobListStatusIcon.Rotate8)
                    {
                        imgIndex++;
                    }
                    else
                    {
                        imgIndex = (int)JobListStatusIcon.Rotate1;
                    }
                }
                else
                {
                    if (imgIndex > (int)JobListStatusIcon.Rotate1)
                    {
                        imgIndex--;
                    }
                    else
                    {
                        imgIndex = (int)JobListStatusIcon.Rotate8;
                    }
                }
            }
            _nodeInWork.StateImageIndex = imgIndex;
            // Status text is rebuilt on each step from the job item in work.
            updateStatusLabelText = ThreadDel.JobItemInWork.LastJobPrePart + ": " + ThreadDel.JobItemInWork.JobProductNameThisSetup;
        }

        private void FormReadyToInstall_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Any close (Cancel, Back or the title bar) is refused while a run is active and not
            // paused.
            if (ThreadDel != null && ThreadDel.RunInstallActionStarted && !ThreadDel.ResumeInstallLoopEnabled)
                e.Cancel = true;
        }

        private void FormReadyToInstall_Enter(object sender, EventArgs e)
        {
            // Sets the wait cursor for the whole application, not just this form.
            Application.UseWaitCursor = _refreshingConfiguration;
        }

        /// <summary>
        /// Runs on a worker thread; the two follow-up calls run only when package initialisation
        /// returns true.
        /// </summary>
        private void backgroundWorkerReadyToInstall_DoWork(object sender, DoWorkEventArgs e)
        {
            if (Program.AppConfig.InitMelvenixInstallerPackages(true))
            {
                Program.GetAllProductPackagesProductCodesFromMedia();
                Program.AppConfig.CheckInstalledMelvenixApplications();
            }
        }

        private void backgroundWorkerReadyToInstall_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs on the UI thread after DoWork ends, so the form closes only after the refresh
            // is done.
            Close();
        }

        /// <summary>
        /// A check change during a run resets the page to its Start state and clears all three run
        /// flags.
        /// </summary>
        private void bufferedTreeViewProductsToInstallStatus_AfterCheck(object sender, TreeViewEventArgs e)
        {
            if (ThreadDel.RunInstallActionStarted)
            {
                ControlBox = true;
                _installConfigChanged = true;
                buttonStartAction.Text = "Start";
                labelReadyToInstallTheSelectedApplications.Visible = false;
                buttonBack.Enabled = true;
                buttonCancel.Enabled = true;
                ThreadDel.BreakInstallLoop = false;
                ThreadDel.RunInstallActionStarted = false;
                ThreadDel.ResumeInstallLoopEnabled = false;
            }
        }

    }

    /// <summary>
    /// Tree node for one package index. Apart from Name and Text, which are copied in the
    /// constructor, its data is read from MelvenixInstPkgs on each access.
    /// </summary>
    [Localizable(false)]
    [Serializable]
    public class ProductNode : TreeNode
    {
        /// <summary>
        /// Static, so it is shared by all nodes: each state image index that any node has used,
        /// with no duplicates; the shown code only adds to it.
        /// </summary>
        internal static readonly List<int> StatusProductsIconsInUse = new List<int>();
        internal int ProductIndex { get; private set; }
        /// <summary>
        /// Set only in the constructor.
        /// </summary>
        internal readonly bool BCoreProductInGroup;

        /// <summary>
        /// Info is looked up again on each access, so a node always reflects the current entry in
        /// MelvenixInstPkgs for its ProductIndex.
        /// </summary>
        internal InstallPackages Info
        {
            get { return Program.AppConfig.MelvenixInstPkgs[ProductIndex]; }
        }
        /// <summary>
        /// Serialization constructor needed by the Serializable TreeNode base; a node made this way
        /// keeps ProductIndex at 0.
        /// </summary>
        protected ProductNode(
        System.Runtime.Serialization.SerializationInfo info,
        System.Runtime.Serialization.StreamingContext context)
        : base(info, context)
        {
        }

        /// <summary>
        /// Decided by the package's 64-bit property for the current OS.
        /// </summary>
        public bool ProductNodeVisibleForThisOs
        {
            get { return Utils.ProductIsForThisOs(Info.Product64BitsProp); }
        }

        /// <summary>
        /// inProductIndex must be a valid index into MelvenixInstPkgs. Name and Text are copied
        /// once here, while ProductName reads the current entry on each call.
        /// </summary>
        public ProductNode(int inProductIndex, bool CoreProductInGroup)
        {
            ProductIndex = inProductIndex;
            Name = Program.AppConfig.MelvenixInstPkgs[inProductIndex].productName;
            BCoreProductInGroup = CoreProductInGroup;
            Text = Name;
            ForeColor = Color.DarkBlue;
            refreshIcon();     
        }

        public string ProductName
        {
            get { return Program.AppConfig.MelvenixInstPkgs[ProductIndex].productName; }
        }

        /// <summary>
        /// Also records the index in the shared in-use list.
        /// </summary>
        private int SetStateImageIndex
        {
            set
            {
                StateImageIndex = value;

                if (!StatusProductsIconsInUse.Contains(value))
                {
                    StatusProductsIconsInUse.Add(value);
                }
            }
        }

        /// <summary>
        /// Recomputes the icon from the package's node properties.
        /// </summary>
        public void refreshIcon()
        {
           SetStateImageIndex = (int)Info.NodeProp.GetProductIconIndex()  ;  
        }

        /// <summary>
        /// The state is changed first so the icon and tooltip are computed from the new state.
        /// </summary>
        internal void SetNewProductNodeState(bool bNewState, bool bUseInheritCheck)
        {
            Info.NodeProp.SetNewState(bNewState, bUseInheritCheck );
            refreshIcon();
            SetTooltipText();
        }

        /// <summary>
        /// Order of checks: installed media version, then checked, then unchecked. In the unchecked
        /// branch, when no case matches, the earlier tooltip stays.
        /// </summary>
        internal void SetTooltipText()
        {
            if (info.SetupVersionInstalled)
            {
                ToolTipText = "This install media install version of " + Text + " is already installed.";
                // For the one product whose Text matches this literal, a non-empty program-wide
                // text replaces the default tooltip.
                if (Text == "Sesam Explorer" && Program.SesamExplorerToolTipText.Length != 0 )
                {
                    ToolTipText = Program.SesamExplorerToolTipText;
                }
            }
            else if (info.Checked )
            {
                // Minor upgrade cases: same revision, installed revision higher, or otherwise an
                // upgrade.
                if (info.ProductMinorUpgrade )
                {
                    if (info.ProductMinorUpgradeSameRevision)
                    {
                        ToolTipText = "The installed product " + Text + " have the same version";
                    }
                    else if (!info.ProductMinorUpgradeHigherRevision )
                    {
                        ToolTipText = "Warning: The installed version of " + Text + " does have a higher revision number than the appliction you are installing";
                    }
                    else
                    {
                        ToolTipText = "The application " + Text + " will be upgraded, same version";
                    }
                }
                else if (info.ThisIsAMajorUpdate && !Info.UniqueProductCodeInEachVersion)
                {
                    ToolTipText = Text + " will be upgraded.";
                }
                else
                {
                    ToolTipText = Text + " will be installed.";
                }
            }
            else
            {
                if (info.ProductMinorUpgrade )
                {
                    if (info.ProductMinorUpgradeSameRevision)
                    {
                        ToolTipText = "The installed product " + Text + " have the same version";
                    }
                    else if (!info.ProductMinorUpgradeHigherRevision)
                    {
                        ToolTipText = "Warning: The installed version of " + Text + " does have a higher revision number than the setup you are installing";
                    }
                    else
                    {
                        ToolTipText = "The installed product " + Text + " should be upgraded, same version";
                    }
                }
                else if (Info.InstnewPackage.Count == 0)
                {
                    ToolTipText = "The setup for " + Text + " is not available.";
                }
                else if (info.ANewerVersionIsInstalled)
                {
                    ToolTipText = "A newer version of " + Text + " is installed.";
                }
                else if (info.ProductUsesExcel32InteropAndExcelDoesNotExist)
                {
                    ToolTipText = "Unavailable while Ms Excel does not exist";
                }
                else if (!info.Checked)
                {
                    ToolTipText = Text + " will not be installed.";
                }
                   
            }
        }

        /// <summary>
        /// Lower-case info returns the package's NodeProp; upper-case Info returns the package
        /// entry itself.
        /// </summary>
        public NodePropProduct info
        {
            get { return Info.NodeProp; }
        }

        public InstallPackages InstallPackagesInfo
        {
            get
            {
                return Info;
            }
        }

        /// <summary>
        /// Builds the rows for this package: from the first new package if there is one, else from
        /// a single installed package, else a fallback chosen by includeProductNameWhenNotExist.
        /// </summary>
        internal List<FormApplicationsSelections.DescriptionListBoxItem> getProductNameAndInstallStatusInCurrentSetupFolder(bool includeProductNameWhenNotExist)
        {
            var productNameAndInstallStatus = new List<FormApplicationsSelections.DescriptionListBoxItem>();

            if (InstallPackagesInfo.InstnewPackage.Count > 0)
            {
                productNameAndInstallStatus.Add(new FormApplicationsSelections.DescriptionListBoxItem(Info.NodeColor(), "\t" + InstallPackagesInfo.InstnewPackage[0].ProductNameInThisSetupIncludingVersion + Info.UpgradeStatusValueString(), FontStyle.Regular, FormApplicationsSelections.Fontscale));
            }
            else if (InstallPackagesInfo.InstalledPackages.Count == 1 && InstallPackagesInfo.InstnewPackage.Count == 0)
            {
                productNameAndInstallStatus.Add(new FormApplicationsSelections.DescriptionListBoxItem(Info.NodeColor(), "\t" + InstallPackagesInfo.InstalledPackages[0].ProductNameInThisSetupIncludingVersion, FontStyle.Regular, FormApplicationsSelections.Fontscale));
            }
            else
            {
                if (includeProductNameWhenNotExist)
                {
                    string legendText = "\t" + InstallPackagesInfo.productName + Info.UpgradeStatusValueString();
                    // A multi-line status becomes one row per line, and only the first row starts
                    // with the tab.
                    foreach (string item in legendText.Split('\n'))
                    {
                        productNameAndInstallStatus.Add(new FormApplicationsSelections.DescriptionListBoxItem(Info.NodeColor(), item, FontStyle.Regular, FormApplicationsSelections.Fontscale));
                    }
                }
                else
                {
                    // Without a setup for either platform, a red row is shown instead of the
                    // status.
                    if (!InstallPackagesInfo.NodeProp.ProductIsAvailableIn32Or64Platform)
                    {
                        productNameAndInstallStatus.Add(new FormApplicationsSelections.DescriptionListBoxItem(Color.Red, "\tSetup files do not exist", FontStyle.Regular, FormApplicationsSelections.Fontscale));
                    }
                    else
                    {
                        productNameAndInstallStatus.Add(new FormApplicationsSelections.DescriptionListBoxItem(Info.NodeColor(), "\t" + Info.UpgradeStatusValueString(), FontStyle.Regular, FormApplicationsSelections.Fontscale));
                    }
                }
            }
            return productNameAndInstallStatus;
        }

        /// <summary>
        /// With no installed packages and InstallFileConditionState true, the list is one blue row.
        /// Otherwise there is one row per installed package, with any install-state error added,
        /// sorted by the item type's default comparer; with no packages and a false state, the list
        /// is empty.
        /// </summary>
        internal List<FormApplicationsSelections.DescriptionListBoxItem> getProductInstalledOnThiscomputer()
        {
            var productInstalledList = new List<FormApplicationsSelections.DescriptionListBoxItem>();

            if (InstallPackagesInfo.InstalledPackages.Count == 0 && InstallPackagesInfo.InstallFileConditionState)
            {
                productInstalledList.Add(new FormApplicationsSelections.DescriptionListBoxItem(Color.Blue, "\t" + InstallPackagesInfo.productName + InstallPackagesInfo.UpgradeStatusValueString(), FontStyle.Regular, FormApplicationsSelections.Fontscale));
            }
            else
            {
                foreach (InstallPackage item in InstallPackagesInfo.InstalledPackages)
                {
                    string uninstallString = "\t" + item.ProductNameInThisSetupIncludingVersion;
                    if (item.MsiInstallStateError.Length > 0)
                    {
                        uninstallString = uninstallString + ", " + item.MsiInstallStateError;
                    }
                    productInstalledList.Add(new FormApplicationsSelections.DescriptionListBoxItem(item.NodeColorInstalledProduct(), uninstallString, FontStyle.Regular, FormApplicationsSelections.Fontscale));
                }
                productInstalledList.Sort();
            }
            return productInstalledList;
        }
    } //ProductNode
}
