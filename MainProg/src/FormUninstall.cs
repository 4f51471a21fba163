/*
 * Shows the installed packages that can be removed as checkable tree nodes, builds an uninstall
 * queue in Program.JobsInQueueQ from the checked nodes, and runs that queue through ThreadDel.
 * ThreadDel calls back into this form to select a job's node by tag, change its icon or text,
 * remove it, show a summary and report each finished job. Three ThreadDel flags are shared by the
 * Next handler, TreadFinished, AfterCheck and FormClosing: RunInstallActionStarted,
 * BreakInstallLoop and ResumeInstallLoopEnabled. Together with the Next button text, they decide
 * whether Next starts, stops, continues or finishes a run. Back re-reads the installed products on
 * a BackgroundWorker if Next was ever clicked, and then closes the form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace MainProg
{
	[Localizable(false)]
	public class FormUninstall : Form
	{
		/// <summary>
		/// Holds the run flags and the callback delegates set in the constructor, and is also
		/// handed to workProsess so both sides use the same instance.
		/// </summary>
		internal readonly ThreadDelegates ThreadDel = new ThreadDelegates();

		#region Variables
		private System.ComponentModel.IContainer components;
		private Button buttonBack;
		private Button buttonCancel;
		private PictureBox pictureBox1;
		private Label label1;
		private Label label2;
		public System.Windows.Forms.Label labelMessage;
		private PictureBox pictureBox2;
		private ContextMenuStrip contextMenuStripUninstall;
		private ToolStripMenuItem selectAlltoolStripMenuItem;
		private ToolStripMenuItem clearAllSelectionsToolStripMenuItem;
		private BackgroundWorker backgroundWorkerUninstall;
		internal TreeView treeViewInstalledApps;
		private Button buttonNext;
		/// <summary>
		/// Set by every Next click and never cleared here; Back reads it to decide between
		/// refreshing first and closing at once.
		/// </summary>
		private bool _installConfigChanged;
	    #endregion
		#region Clean up any resources being used.

		/// <summary>
		/// When disposing, the components container is disposed with the form; it owns the context
		/// menu created in InitializeComponent.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( components != null )
					components.Dispose();
			}
			base.Dispose( disposing );
		}

		#endregion
		#region Windows Forms Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormUninstall));
			this.buttonBack = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.buttonNext = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelMessage = new System.Windows.Forms.Label();
			this.pictureBox2 = new System.Windows.Forms.PictureBox();
			this.treeViewInstalledApps = new System.Windows.Forms.TreeView();
			this.contextMenuStripUninstall = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.selectAlltoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.clearAllSelectionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.backgroundWorkerUninstall = new System.ComponentModel.BackgroundWorker();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
			this.contextMenuStripUninstall.SuspendLayout();
			this.SuspendLayout();
			// 
			// buttonBack
			// 
			this.buttonBack.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.buttonBack.Location = new System.Drawing.Point(248, 350);
			this.buttonBack.Name = "buttonBack";
			this.buttonBack.Size = new System.Drawing.Size(75, 28);
			this.buttonBack.TabIndex = 3;
			this.buttonBack.Text = "< Back";
			this.buttonBack.UseVisualStyleBackColor = true;
			this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.buttonCancel.Location = new System.Drawing.Point(432, 350);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 28);
			this.buttonCancel.TabIndex = 2;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// buttonNext
			// 
			this.buttonNext.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.buttonNext.Location = new System.Drawing.Point(329, 350);
			this.buttonNext.Name = "buttonNext";
			this.buttonNext.Size = new System.Drawing.Size(97, 28);
			this.buttonNext.TabIndex = 1;
			this.buttonNext.Text = "Uninstall";
			this.buttonNext.UseVisualStyleBackColor = true;
			this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
			// 
			// label1
			// 
			this.label1.BackColor = System.Drawing.SystemColors.Window;
			this.label1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.label1.Location = new System.Drawing.Point(13, 8);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(248, 20);
			this.label1.TabIndex = 5;
			this.label1.Text = "Uninstall Applications dialog";
			// 
			// label2
			// 
			this.label2.BackColor = System.Drawing.SystemColors.Window;
			this.label2.Location = new System.Drawing.Point(14, 32);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(367, 22);
			this.label2.TabIndex = 6;
			this.label2.Text = "Select applications to uninstall.";
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = ((System.Drawing.Image)(MainProg.Properties.Resources.IsDialogBannerOBBEBEX));
			this.pictureBox1.InitialImage = null;
			this.pictureBox1.Location = new System.Drawing.Point(-3, 0);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(526, 57);
			this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox1.TabIndex = 4;
			this.pictureBox1.TabStop = false;
			// 
			// labelMessage
			// 
			this.labelMessage.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.labelMessage.Location = new System.Drawing.Point(16, 298);
			this.labelMessage.Name = "labelMessage";
			this.labelMessage.Size = new System.Drawing.Size(487, 46);
			this.labelMessage.TabIndex = 8;
			this.labelMessage.Text = "label3";
			// 
			// pictureBox2
			// 
			this.pictureBox2.Location = new System.Drawing.Point(0, 0);
			this.pictureBox2.Name = "pictureBox2";
			this.pictureBox2.Size = new System.Drawing.Size(516, 57);
			this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
			this.pictureBox2.TabIndex = 9;
			this.pictureBox2.TabStop = false;
			// 
			// treeViewInstalledApps
			// 
			this.treeViewInstalledApps.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom)
			            | AnchorStyles.Left)
			            | AnchorStyles.Right)));
			this.treeViewInstalledApps.BackColor = System.Drawing.SystemColors.Control;
			this.treeViewInstalledApps.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.treeViewInstalledApps.CheckBoxes = true;
			this.treeViewInstalledApps.ContextMenuStrip = this.contextMenuStripUninstall;
			this.treeViewInstalledApps.Location = new System.Drawing.Point(44, 70);
			this.treeViewInstalledApps.Name = "treeViewInstalledApps";
			this.treeViewInstalledApps.ShowLines = false;
			this.treeViewInstalledApps.Size = new System.Drawing.Size(437, 211);
			this.treeViewInstalledApps.TabIndex = 10;
			this.treeViewInstalledApps.AfterCheck += new System.Windows.Forms.TreeViewEventHandler(this.treeViewInstalledApps_AfterCheck);
			// 
			// contextMenuStripUninstall
			// 
			this.contextMenuStripUninstall.ImageScalingSize = new System.Drawing.Size(20, 20);
			this.contextMenuStripUninstall.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
									this.selectAlltoolStripMenuItem,
									this.clearAllSelectionsToolStripMenuItem});
			this.contextMenuStripUninstall.Name = "contextMenuStripUninstall";
			this.contextMenuStripUninstall.ShowImageMargin = false;
			this.contextMenuStripUninstall.Size = new System.Drawing.Size(177, 52);
			this.contextMenuStripUninstall.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripUninstall_Opening);
			this.contextMenuStripUninstall.Click += new System.EventHandler(this.contextMenuStripUninstall_Click);
			// 
			// selectAlltoolStripMenuItem
			// 
			this.selectAlltoolStripMenuItem.Name = "selectAlltoolStripMenuItem";
			this.selectAlltoolStripMenuItem.Size = new System.Drawing.Size(176, 24);
			this.selectAlltoolStripMenuItem.Text = "Select all";
			this.selectAlltoolStripMenuItem.Click += new System.EventHandler(this.selectAlltoolStripMenuItem_Click);
			// 
			// clearAllSelectionsToolStripMenuItem
			// 
			this.clearAllSelectionsToolStripMenuItem.Name = "clearAllSelectionsToolStripMenuItem";
			this.clearAllSelectionsToolStripMenuItem.Size = new System.Drawing.Size(176, 24);
			this.clearAllSelectionsToolStripMenuItem.Text = "Clear all selections";
			this.clearAllSelectionsToolStripMenuItem.Click += new System.EventHandler(this.clearAllSelectionsToolStripMenuItem_Click);
			// 
			// backgroundWorkerUninstall
			// 
			this.backgroundWorkerUninstall.DoWork += new System.ComponentModel.DoWorkEventHandler(this.backgroundWorkerUninstall_DoWork);
			this.backgroundWorkerUninstall.RunWorkerCompleted += new System.ComponentModel.RunWorkerCompletedEventHandler(this.backgroundWorkerUninstall_RunWorkerCompleted);
			// 
			// FormUninstall
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(521, 383);
			this.Controls.Add(this.treeViewInstalledApps);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.labelMessage);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.pictureBox1);
			this.Controls.Add(this.buttonBack);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonNext);
			this.Controls.Add(this.pictureBox2);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximumSize = new System.Drawing.Size(539, 1100);
			this.MinimumSize = new System.Drawing.Size(539, 398);
			this.Name = "FormUninstall";
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Show;
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "OBBEBEX - Software Installer";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormUninstall_FormClosing);
			this.Load += new System.EventHandler(this.FormWelcome_Load);
			this.Shown += new System.EventHandler(this.FormWelcome_Shown);
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
			this.contextMenuStripUninstall.ResumeLayout(false);
			this.ResumeLayout(false);
		}
		#endregion

		#region Variables
		private string UpdateStatusLabelText
		{
			set
			{
				// In silent mode the status also goes to the output writer.
				if (Program.commandArguments.SILENT_INSTALL)
				{
					Program.writeToOutput.WriteLine(value);
				}
				// The label is updated in both silent and interactive mode.
				labelMessage.Text = value;
			}
        }

        /// <summary>
        /// Scans only top-level nodes, which is all FillListOfInstalledProducts creates. Tags are
        /// unique index pairs, so at most one node matches. If none matches, the previous selection
        /// stays, and the selected-node callbacks then act on that node.
        /// </summary>
        private string SelectNodeTag
        {
            set
            {
                foreach (TreeNode node in treeViewInstalledApps.Nodes)
                {
                    if (node.Tag.Equals(value))
                    {
                        treeViewInstalledApps.SelectedNode = node;
                        treeViewInstalledApps.Focus();
                        treeViewInstalledApps.SelectedNode.EnsureVisible();
                    }
                }
            }
        }

        #endregion
		#region Main

		/// <summary>
		/// InitializeComponent must run first, because filling the tree and clearing the label both
		/// need the created controls.
		/// </summary>
		public FormUninstall()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
			Utils.ConfigureFonts(this);

			FillListOfInstalledProducts();
			// The page starts with an empty queue; jobs come only from checked nodes.
			Program.JobsInQueueQ.Clear(false);
			labelMessage.Text = "";

			// These callbacks are wired before any run can start; ThreadDel uses them to update
			// this page.
			ThreadDel.m_DelegateGetProcessExitStatus = ThreadDel.GetProcessExitStatus;
			ThreadDel.m_UpdateJobStatus = ThreadDel.UpdateJobStatus;
			ThreadDel.m_DelegateGetInstallSummary = GetInstallSummary;
			ThreadDel.m_DelegateTreadFinished = TreadFinished;
			ThreadDel.m_DelegateRotateProductIconOnJobList = RotateProductIconOnJobList;
			ThreadDel.m_DelegateSetNodeStatusIcon = SetNodeStatusIcon;
			ThreadDel.m_DelegateSetNodeText = SetNodeText;
			ThreadDel.m_DelegateSelectNodeByTag = DelegateSelectNodeByTag;
			ThreadDel.m_DelegateRemoveCurrentNode = RemoveNodeInWork;
			workProsess.m_form = this;
			workProsess.m_td = ThreadDel;
		}

		/// <summary>
		/// A property setter can't be assigned to a delegate, so this method wraps SelectNodeTag
		/// for ThreadDel.
		/// </summary>
		private void DelegateSelectNodeByTag(string selectNodeTag)
        {
            SelectNodeTag = selectNodeTag;
        }

		/// <summary>
		/// Neither parameter is read; the status label gets "&lt;LastJobPrePart&gt;:
		/// &lt;JobProductNameThisSetup&gt;" for the job in work.
		/// </summary>
		private void RotateProductIconOnJobList(bool rotateRight, bool initIcon)
		{
			string productNameThisSetup = ThreadDel.JobItemInWork.LastJobPrePart + ": " + ThreadDel.JobItemInWork.JobProductNameThisSetup;
			UpdateStatusLabelText = productNameThisSetup;
		}

		private void SetNodeStatusIcon(int nodeIndex, bool jobSuccess, bool outOfDiscSpace)
        {
            Program.JobsInQueueQ.setLastJobSuccess = jobSuccess;
            // This acts on whichever node is selected, so the job's node must already be selected
            // by tag. With nothing selected, only the success flag is recorded.
            if (treeViewInstalledApps.SelectedNode != null)
            {
                treeViewInstalledApps.SelectedNode.StateImageIndex = nodeIndex;              
            }
        }

		/// <summary>
		/// Like the icon callback, this renames whichever node is selected, so it relies on the
		/// job's node having been selected by tag first.
		/// </summary>
		private void SetNodeText(string nodeText)
        {
            if (treeViewInstalledApps.SelectedNode != null)
            {
                treeViewInstalledApps.SelectedNode.Text = nodeText;
            }
        }

		/// <summary>
		/// Removing the selected node takes the finished job's entry off the list.
		/// </summary>
		private void RemoveNodeInWork()
		{
            if (treeViewInstalledApps.SelectedNode != null)
            {
                treeViewInstalledApps.SelectedNode.Remove();
            }
		    // Success is recorded even when no node was selected to remove.
		    Program.JobsInQueueQ.setLastJobSuccess = true;
		}

		private void FillListOfInstalledProducts()
		{
			// Next stays disabled until a check change in AfterCheck queues at least one job.
			buttonNext.Enabled = false;

			foreach (InstallPackages installPackages in Program.AppConfig.MelvenixInstPkgs)
			{
				foreach (InstallPackage installedPackage in installPackages.InstalledPackages)
				{
					TreeNode node;
					node = new TreeNode();
					// Only packages with no setup path, or with an .msi setup outside the Redist
					// category, are offered for removal.
					if (string.IsNullOrEmpty(installPackages.SetupExeFilePath) || 
						(installPackages.SetupExeFilePath.EndsWith(".msi", StringComparison.InvariantCultureIgnoreCase) &&
						 !installPackages.ProdCategory.Equals(Utils.EnumProductCategory.Redist)))
					{
						// The tag is "setIndex;installedIndex" into MelvenixInstPkgs and its
						// InstalledPackages, e.g. the first installed package of the third set
						// gives "2;0". AfterCheck splits it on ';' and parses both parts, so the
						// two must change together.
						node.Tag = Program.AppConfig.MelvenixInstPkgs.IndexOf(installPackages) + ";" + installPackages.InstalledPackages.IndexOf(installedPackage);
						node.Text = InstallPackage.GetProductNameExMelvenixSoftware(installedPackage.ProductNameInThisSetup);
						treeViewInstalledApps.Nodes.Add(node);
					}
				}
			}
			// Sorting reorders nodes by text only. Each tag still holds the original indices, so
			// the node-to-package mapping survives.
			treeViewInstalledApps.Sort();
		}

		/// <summary>
		/// Called through ThreadDel after a job ends. It either pauses the run, starts the next
		/// job, or ends the run and restores the controls.
		/// </summary>
		private void TreadFinished(bool lastButOneProductInQueue)
		{
			// A stop was requested and the loop is not yet resumable, so the run pauses after the
			// current job. Setting ResumeInstallLoopEnabled makes the next Next click take the
			// start branch and continue the queue.
			if (ThreadDel.BreakInstallLoop && !ThreadDel.ResumeInstallLoopEnabled)
			{
				ControlBox = true;
				buttonNext.Text = "Continue";
				buttonNext.Enabled = true;
				buttonCancel.Enabled = true;
				buttonBack.Enabled = true;
				ThreadDel.BreakInstallLoop = false;
				ThreadDel.ResumeInstallLoopEnabled = true;
				treeViewInstalledApps.Enabled = true;
			}
			else
			{
				// A false return is handled as the end of the run. RunInstallActionStarted is
				// cleared there, which lets the form close again.
				if (ThreadDel.StartToDoJobs(true))
				{
					// This branch is reached with the break flag set only when
					// ResumeInstallLoopEnabled is also set, because the first test excludes all
					// other cases with the flag set.
					if (ThreadDel.BreakInstallLoop)
					{
						ControlBox = true;
						buttonNext.Text = "Finish";
						buttonBack.Enabled = true;
						buttonCancel.Enabled = true;
						ThreadDel.BreakInstallLoop = false;
						treeViewInstalledApps.Enabled = true;
					}
					else
					{
						// Next is disabled when the flag says one job remains, so Stop is no
						// longer offered for the last job.
						if (lastButOneProductInQueue)
						{
							buttonNext.Enabled = false;
						}
					}
				}
				else
				{
					ControlBox = true;
					buttonNext.Text = "Finish";
					buttonNext.Enabled = true;
					buttonNext.Select();
					buttonCancel.Enabled = true;
					buttonBack.Enabled = true;
					ThreadDel.RunInstallActionStarted = false;
					ThreadDel.BreakInstallLoop = false;
					treeViewInstalledApps.Enabled = true;
					// Errors are only ever recorded into the program-wide flag here; it is never
					// reset.
					if (Program.JobsInQueueQ.AnyErrorsInProcessedJobs)
					{
						Program.BAnyInstallerErrors = true;
					}
				}
			}
		}

		/// <summary>
		/// The all-done test compares install successes with the total, while the text reports
		/// uninstall successes. Example: total 3, 2 uninstalled, 1 failed gives "Status:
		/// Successfully uninstalled 2 applications. 1 setup failed. ". Silent mode uses "\nSummary:
		/// " as the prefix.
		/// </summary>
		internal void GetInstallSummary()
		{
            string statusText;
		    if (Program.commandArguments.SILENT_INSTALL)
		    {
                statusText = "\nSummary: ";
            }
            else
		    {
		        statusText = "Status: ";
		    }
            string infoText = "";
			if (Program.JobsInQueueQ.NoOfProductsSuccessfulInstall == Program.JobsInQueueQ.NoOfProductsTotal)
			{
				if (Program.JobsInQueueQ.NoOfProductsTotal == 0)
				{
					infoText = statusText + "No product is installed or uninstalled";
				}
				else
				{
					infoText = statusText + "Successfully uninstalled " + Program.JobsInQueueQ.NoOfProductsSuccessfulUninstall + " application";
					// One success reads "application"; zero or several read "applications".
					if (Program.JobsInQueueQ.NoOfProductsSuccessfulUninstall != 1)
					{
						infoText += "s";
					}
				}
			}
			else
			{
				if (Program.JobsInQueueQ.NoOfProductsTotal ==0)
				{
					infoText = statusText + Program.JobsInQueueQ.NoOfProductsSuccessfulUninstall + " applications was uninstalled";
				}
				else
				{
					infoText = statusText + "Successfully uninstalled " + Program.JobsInQueueQ.NoOfProductsSuccessfulUninstall + " application";
					if (Program.JobsInQueueQ.NoOfProductsSuccessfulUninstall != 1)
					{
						infoText += "s";
					}
					infoText += ". ";
					int noOfLocalInstallNotInstalled = Program.JobsInQueueQ.NoOfProductsInstallFailed;
					// The failure count is added only when at least one setup failed.
					if (noOfLocalInstallNotInstalled > 1)
						infoText += noOfLocalInstallNotInstalled + " setups failed. ";
					if (noOfLocalInstallNotInstalled == 1)
						infoText += "1 setup failed. ";
				}
			}

            // The break flag is still set when the summary is built during a stop, so the text is
            // marked as stopped.
            if (ThreadDel.BreakInstallLoop)
            {
                infoText += " (Stopped)";
            }

            // Focus moves to Next before the text is shown, so Enter acts on Finish or Continue.
            buttonNext.Focus();
	        UpdateStatusLabelText = infoText;		    
		}

		/// <summary>
		/// The handler works as a state machine keyed on the button text and the ThreadDel flags:
		/// it closes on Finish or on a started run with an empty queue, sets stop during a run, and
		/// otherwise starts or resumes the queue.
		/// </summary>
		private void buttonNext_Click(object sender, EventArgs e)
		{
			// The title-bar close box stays hidden until TreadFinished or AfterCheck shows it
			// again.
			ControlBox = false;
			// Any Next click marks the configuration as changed, even when msiexec was busy. Back
			// then re-reads the installed products before closing.
			_installConfigChanged = true;
			if (buttonNext.Text == "Finish" || (ThreadDel.RunInstallActionStarted && (Program.JobsInQueueQ.Count() == 0) && !ThreadDel.BreakInstallLoop))
			{
				Close();
				return;
			}
			// While a run is active and not paused, Next acts as Stop. It only sets
			// BreakInstallLoop, which TreadFinished reads once the current job ends.
			if (ThreadDel.RunInstallActionStarted && !ThreadDel.ResumeInstallLoopEnabled)
			{
				ThreadDel.BreakInstallLoop = true;
				ThreadDel.ResumeInstallLoopEnabled = false;
				buttonNext.Text = "Stopping";
				buttonBack.Enabled = false;
				buttonCancel.Enabled = false;
			}
			else
			{
				// While a stop is pending the flag is still set, so further clicks do nothing
				// until TreadFinished clears it.
				if (!ThreadDel.BreakInstallLoop)
				{
					// If msiexec is busy, nothing is started, and the user has to click again.
					if (Program.isMsiexec_running())
					{
						UpdateStatusLabelText = "Microsoft Windows installer is already running. Please wait.";
					}
					else
					{
						buttonBack.Enabled = false;
						buttonCancel.Enabled = false;
						ThreadDel.BreakInstallLoop = false;
						ThreadDel.RunInstallActionStarted = true;
						ThreadDel.ResumeInstallLoopEnabled = false;
						buttonNext.Text = "Stop";
						// With one job or none, Stop is not offered, because there is no later job
						// to stop before.
						if (Program.JobsInQueueQ.Count() <= 1)
						{
							buttonNext.Enabled = false;
						}
						treeViewInstalledApps.Enabled = false;
						UpdateStatusLabelText = "Status: Uninstalling ...";
						// The return value is not checked here; progress and the end of the run
						// arrive through TreadFinished.
						ThreadDel.StartToDoJobs(true);
					}
				}
			}
		}

		private void buttonCancel_Click(object sender, EventArgs e)
		{
			// The position is kept so the next dialog opens in the same place.
			Program.CurrentDialogPosition = Location;
			Close();
		}

		private void FormWelcome_Shown(object sender, EventArgs e)
		{

		}

		private void FormWelcome_Load(object sender, EventArgs e)
		{

		}

		private void buttonBack_Click(object sender, EventArgs e)
		{
			// Buttons are disabled before the worker starts, because RunWorkerAsync throws if
			// called again while it is busy.
			buttonBack.Enabled = false;
			buttonCancel.Enabled = false;
			buttonNext.Enabled = false;
			// MaintenanceSelection is recorded as the next dialog before closing, on both paths.
			Program.NextDlg = Program.NextDialog.MaintenanceSelection;
			Program.CurrentDialogPosition = Location;
			if (_installConfigChanged)
			{
				UseWaitCursor = true;
				// The product refresh runs off the UI thread, and the form closes only in
				// RunWorkerCompleted, back on the UI thread.
				backgroundWorkerUninstall.RunWorkerAsync();
			}
			else
			{
				Close();
			}

		}

		private void treeViewInstalledApps_AfterCheck(object sender, TreeViewEventArgs e)
		{
			ControlBox = true;
			// The queue is rebuilt from every checked node on each check change, and all run flags
			// are reset. Select all therefore rebuilds it once per node.
			Program.JobsInQueueQ.Clear(false);
			buttonNext.Enabled = true;
			buttonCancel.Enabled = true;
			buttonBack.Enabled = true;
			ThreadDel.BreakInstallLoop = false;
			ThreadDel.ResumeInstallLoopEnabled = false;
			ThreadDel.RunInstallActionStarted = false;
			
			foreach (TreeNode node in treeViewInstalledApps.Nodes)
			{
				if (node.Checked)
				{
					// Reverses the tag built in FillListOfInstalledProducts: "2;0" gives
					// productIndex 2 and installedIndex 0.
					var tag = node.Tag.ToString().Split(';');
					var productIndex = Convert.ToInt32(tag[0]);
					var installedIndex = Convert.ToInt32(tag[1]);
					// NodeTag is kept on the job so that ThreadDel can later reselect this node
					// through DelegateSelectNodeByTag.
					var jobInQueue = new Utils.JobInQueue
					{
						ProductIndex = productIndex,
						InstalledIndex = installedIndex,
						ProductNameInThisSetup = node.Text,
						NodeTag = (string)node.Tag,
						InstallAction = JobItemInWork.InstallAction.Uninstall
					};
					Program.JobsInQueueQ.AddUninstallProduct(jobInQueue);
				}
			}
			
			// With an empty queue, Next reads "Select" and stays disabled, so no run can start on
			// nothing.
			if (Program.JobsInQueueQ.Count() == 0)
			{
				buttonNext.Enabled = false;
				buttonNext.Text = "Select";
			}
			else
			{
				buttonNext.Enabled = true;
				buttonNext.Text = "Uninstall";
			}
		}

		private void FormUninstall_FormClosing(object sender, FormClosingEventArgs e)
		{
			// Closing is refused during an active, unpaused run. This covers the title-bar close
			// as well as the Close() calls in this form.
			if (ThreadDel.RunInstallActionStarted && !ThreadDel.ResumeInstallLoopEnabled)
			{
				e.Cancel = true;
			}
		}

		private void contextMenuStripUninstall_Opening(object sender, CancelEventArgs e)
		{

		}

		private void contextMenuStripUninstall_Click(object sender, EventArgs e)
		{

		}

		/// <summary>
		/// Setting Checked raises AfterCheck for each node, so the queue ends up holding every
		/// listed package.
		/// </summary>
		private void selectAlltoolStripMenuItem_Click(object sender, EventArgs e)
		{
			foreach (TreeNode node in treeViewInstalledApps.Nodes)
			{
				node.Checked = true;
			}
		}

		/// <summary>
		/// Each uncheck also raises AfterCheck; after the last one the queue is empty and Next
		/// shows "Select".
		/// </summary>
		private void clearAllSelectionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			foreach (TreeNode node in treeViewInstalledApps.Nodes)
			{
				node.Checked = false;
			}
		}

		/// <summary>
		/// Runs on the worker thread and touches no controls. The found flag is cleared first; if
		/// InitMelvenixInstallerPackages returns false, the clear is the only change, and the media
		/// and installed checks are skipped.
		/// </summary>
		private void backgroundWorkerUninstall_DoWork(object sender, DoWorkEventArgs e)
		{
			Program.AppConfig.BFoundApplicationsPackagesProductCodes = false;
			if (Program.AppConfig.InitMelvenixInstallerPackages(true))
			{
				Program.GetAllProductPackagesProductCodesFromMedia();
				Program.AppConfig.CheckInstalledMelvenixApplications();
			}
		}

		/// <summary>
		/// Back on the UI thread; the form closes once the refresh has ended.
		/// </summary>
		private void backgroundWorkerUninstall_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
		{
			Close();
		}
		#endregion
	}
}
