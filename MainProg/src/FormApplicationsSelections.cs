/*
 * Shows a selection dialog with a tree of application groups and applications on the left and an
 * owner-drawn description list on the right. The constructor works out the DPI scale and fonts,
 * clears the shared job queue and builds the tree. Every selection change (icon click, space key,
 * Select all, Clear all, the show-all checkbox, Ctrl+A) changes node states through the static
 * FolderTreeD helpers and then calls SaveAllSelectedApplicationsInJobsInQueue. That call rebuilds
 * Program.JobsInQueueQ from the tree and updates the status label and the Next button. Description
 * text goes in two steps: ListBoxDescriptionXAdd only appends to a buffer, and
 * ListBoxdescriptionRefresh wraps the buffer and pushes it into the list box, so
 * ListBoxdescriptionClear must come first. Back, Next and Cancel set Program.NextDlg where needed
 * and close the form.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using MainProg.Properties;
using EventHandler = System.EventHandler;

namespace MainProg
{
    [Localizable(false)]
    internal partial class FormApplicationsSelections : Form
    {
        // ReSharper disable All
        internal enum INSTALLSTATE
        {
            /// <summary>
            /// Values run from -7 to 5. INSTALLSTATE_ADVERTISED and INSTALLSTATE_REMOVED share the
            /// value 1, so casting 1 to this enum cannot tell them apart.
            /// </summary>
            INSTALLSTATE_NOTUSED = -7,
            INSTALLSTATE_BADCONFIG = -6,
            INSTALLSTATE_INCOMPLETE = -5,
            INSTALLSTATE_SOURCEABSENT = -4,
            INSTALLSTATE_MOREDATA = -3,
            INSTALLSTATE_INVALIDARG = -2,
            INSTALLSTATE_UNKNOWN = -1,
            INSTALLSTATE_BROKEN = 0,
            INSTALLSTATE_ADVERTISED = 1,
            INSTALLSTATE_REMOVED = 1,
            INSTALLSTATE_ABSENT = 2,
            INSTALLSTATE_LOCAL = 3,
            INSTALLSTATE_SOURCE = 4,
            INSTALLSTATE_DEFAULT = 5
        }

        // ReSharper restore All

        private readonly Font _tagFont;
        private readonly Color _productNodeColorInDescriptionHeader = Color.Black;
        private readonly Color _groupNodeColorInDescriptionHeader = Color.Black;
        /// <summary>
        /// Colour for application names listed under Select all, and for the package header line.
        /// </summary>
        private readonly Color _productNodeColorInDescription = Color.Blue;
        /// <summary>
        /// State shared by KeyDownCommon and KeyPressCommon to detect a Ctrl+letter chord across
        /// the separate KeyDown and KeyPress events.
        /// </summary>
        private readonly ControlKeyPressed _controlKeyPressed = new ControlKeyPressed();
        /// <summary>
        /// Static, so every instance of the form shares it; it is replaced with a new summary each
        /// time InitializeFolderTreeD1 passes its availability check.
        /// </summary>
        private static InstallStatusSummary _instStatusSummary;
        /// <summary>
        /// Buffer of unwrapped description entries; nothing in it is visible until
        /// ListBoxdescriptionRefresh copies wrapped lines into listBoxDescription.
        /// </summary>
        private List<DescriptionListBoxItem> _listBoxDescriptionItems;
        /// <summary>
        /// Shared font that ListBoxdescriptionRefresh puts on every buffered item for wrapping;
        /// disposed together with _tagFont in Dispose.
        /// </summary>
        private readonly Font _descrFont;
        // This is the correct way to get the right scaling,
        // but there is no guaranty that this will exist in future dotNet
        // using dotNET 4.0
        internal static float Fontscale;

        /// <summary>
        /// InitializeComponent must run first because every later step uses the designer controls.
        /// The wrap width and the description buffer must exist before the tree builders add
        /// description lines.
        /// </summary>
        internal FormApplicationsSelections()
        {
            InitializeComponent();
            Utils.ConfigureFonts(this);

            Utils.ConfigureFont(labelApplicationsAndPackages, this);
            Utils.ConfigureFont(labelDescription, this);

            // The scale is DpiX / 96: at 144 DPI it is 1.5, so the 8.25 pt base size becomes 5.5
            // pt, which still draws 11 pixels high, the same as 8.25 pt at 96 DPI.
            Graphics graphics = CreateGraphics();
            Fontscale = graphics.DpiX / 96.0f;
            graphics.Dispose();

            _descrFont = new Font("Microsoft Sans Serif", 8.25f / Fontscale, FontStyle.Regular, GraphicsUnit.Point, 0);
            _tagFont = new Font("Helvetica", 8.25f / Fontscale, FontStyle.Bold, GraphicsUnit.Point, 0);

            // Empties the shared queue so the tree built below starts with no jobs left over from
            // earlier.
            Program.JobsInQueueQ.Clear(true);
            // The list box width becomes the wrap width that every DescriptionListBoxItem uses
            // when split into display lines.
            Program.AppConfig.DescriptionHorisontalExtent = listBoxDescription.Width;
            _listBoxDescriptionItems = new List<DescriptionListBoxItem>();

            // Without a created package configuration there is nothing to show, so the package
            // date and the View package contents button are hidden.
            if (Program.AppConfig.createdPackageConfiguarion == null || Program.AppConfig.createdPackageConfiguarion.IsEmpty)
            {
                textBoxPackageInfo.Visible = false;
                buttonShowPackageContents.Visible = false;
            }
            else
            {
                textBoxPackageInfo.Text = @"Package creation date: " + Program.AppConfig.createdPackageConfiguarion.CreationDate.ToLongDateString();
                // Turns the View package contents button red if any included application lacks the
                // Release flag or is a D-version; once red it stays red for the rest of the loop.
                foreach (
                    CreatedPackageConfiguration.includedProduct product in Program.AppConfig.createdPackageConfiguarion.packageContets.includedApplication)
                {
                    if (!(product.PackageStatus).HasFlag(CreatedPackageConfiguration.PkgStatusValue.Release) ||
                        (CreatedPackageConfiguration.GetSesamDorVversion(product.dorVversion))
                            .Equals(CreatedPackageConfiguration.SesamDorVversion.D_version))
                    {
                        buttonShowPackageContents.ForeColor = Color.Red;
                    }
                }
            }
            // Builds the tree and the job queue first, then either writes the summary text or
            // reports that no complete package was found.
            GetProductGroupsTreeNodes();
            InitializeFolderTreeD1();
        }

        /// <summary>
        /// Reloads the group names, rebuilds the tree and recomputes the job queue. The description
        /// buffer is cleared both before and after, so the caller starts with an empty description.
        /// </summary>
        private void GetProductGroupsTreeNodes()
        {
            Program.AppConfig.GetAvailableMelvenixApplicationGroupNames(",", true);
            ListBoxdescriptionClear();
            folderTreeD1.InitializeTree();
            SaveAllSelectedApplicationsInJobsInQueue();
            ListBoxdescriptionClear();
        }

        /// <summary>
        /// Returns false after emptying the tree and disabling Select all and Clear all when the
        /// show-all option is off and no complete package is available; otherwise it enables them
        /// and writes the status summary and readme text.
        /// </summary>
        private bool InitializeFolderTreeD1()
        {
            ListBoxdescriptionClear();
            if (!Program.AppConfig.ShowAllInstallingProductGroups && !Program.AppConfig.AnyCompletePackagesIsAvailable)
            {
                ListBoxDescriptionXAdd(Color.Red, "Searched for MELVENIX GL - Software applications in subfolders of:");
                ListBoxDescriptionXAdd(Color.Black, "\t" + Program.ExeDirParentFolderFullName);
                ListBoxDescriptionXAdd(Color.Red, "Result: Found no complete set of applications for any MELVENIX GL - Software package!");
                FolderTreeD.RemoveNodes(folderTreeD1.Nodes);
                buttonSelectAll.Enabled = false;
                buttonClearAll.Enabled = false;
                ListBoxdescriptionRefresh();
                return (false);
            }
            buttonSelectAll.Enabled = true;
            buttonClearAll.Enabled = true;

            _instStatusSummary = new InstallStatusSummary();
            SetProductListStatusTag();
            ListBoxdescriptionRefresh();
            return (true);
        }

        /// <summary>
        /// Sums installed and available package counts over all applications. For example, two
        /// applications with 2 and 0 installed packages give ProductsInstalled = 2 and
        /// ProductNamesNoOf = 1. The readme text is only buffered and is not shown until the caller
        /// refreshes.
        /// </summary>
        private void SetProductListStatusTag()
        {
            _instStatusSummary.ResetCounters();
            foreach (InstallPackages product in Program.AppConfig.MelvenixInstPkgs)
            {
                _instStatusSummary.ProductsInstalled += product.InstalledPackages.Count;
                _instStatusSummary.ProductsAvailableOnThisMedia += product.InstnewPackage.Count;
                if (product.InstalledPackages.Count > 0)
                {
                    _instStatusSummary.ProductNamesNoOf++;
                }
            }
            #region readmetext
            {
                string readmeText = "You can install more than one version of the individual applications on your computer.\n" +
                                    "The applications will be stored in separate folders.\n\n" +
                                    "Run 'Application Version Manager' to set the versions you would like to use as default.";
                // The uninstall hint is added only when the license and destination-folder dialog
                // is not part of the flow.
                if (!Program.AppConfig.ShowLicenseConfigAndDestFolders)
                {
                    readmeText += "\n\nIf you want to uninstall applications, press <Back button and choose \"Select applications to uninstall\" in the maintenance dialog.";
                }

                if (Environment.Is64BitOperatingSystem)
                {
                    readmeText += "\n\n" + "For applications created for both 64 and 32 bits platform, only the 64 bits versions are selected when you check one application group or use button \"Select All\"";
                }


                ListBoxDescriptionXAdd(Color.Black, readmeText);
                ListBoxDescriptionXAdd(Color.Black, " ");
            }
            #endregion
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// The queue is cleared and refilled from the checked tree nodes on every call, so it
        /// always mirrors the tree. The status text uses singular or plural, and Next is enabled
        /// only when at least one job is queued.
        /// </summary>
        internal void SaveAllSelectedApplicationsInJobsInQueue()
        {
            // Clear Jobs in Queue 
            Program.JobsInQueueQ.Clear(true);
            FolderTreeD.AddSelectedApplicationsToJobsQueue(folderTreeD1.Nodes);

            int nodecount = Program.JobsInQueueQ.Count();
            switch (Program.JobsInQueueQ.Count())
            {
                case 0:
                    StatusLabel.Text = @"Status: No application is selected for install/upgrade";
                    buttonNext.Enabled = false;
                    break;
                case 1:
                    StatusLabel.Text = @"Status: " + nodecount + @" application is selected for install/upgrade";
                    buttonNext.Enabled = true;
                    break;
                default:
                    StatusLabel.Text = @"Status: " + nodecount + @" applications are selected for install/upgrade";
                    buttonNext.Enabled = true;
                    break;
            }
            // Set on every call; Clear all and the show-all checkbox reset it to false before they
            // rebuild the tree.
            Program.CommandArguments.bInitialSelectionsUsed = true;
        }

        private void buttonBack_Click(object sender, EventArgs e)
        {
            // Stores the window position so the next dialog can open in the same place.
            Program.CurrentDialogPosition = Location;
            if (Program.AppConfig.ShowLicenseConfigAndDestFolders)
            {
                Program.NextDlg = Program.NextDialog.LicenseConfiguration;
            }
            else
            {
                Program.NextDlg = Program.NextDialog.MaintenanceSelection;
            }
            Close();
        }

        /// <summary>
        /// Rebuilds the tree state, applies the two SetNewStateOnSubNodes passes in this order,
        /// then lists every queued application by name under a header.
        /// </summary>
        private void buttonSelectAll_Click(object sender, EventArgs e)
        {
            InitializeFolderTreeD1();
            ListBoxdescriptionClear();
            FolderTreeD.SetNewStateOnSubNodes(folderTreeD1.Nodes, true, false, false);
            FolderTreeD.SetNewStateOnSubNodes(folderTreeD1.Nodes, true, true, true);
            SaveAllSelectedApplicationsInJobsInQueue();
            if (Program.JobsInQueueQ.Count() == 0)
            {
                ListBoxDescriptionXAdd(Color.Black, "No application is selected for install/upgrade.");
            }
            else
            {
                ListBoxDescriptionXAdd(Color.Black, "Selected all available applications for installation\\upgrade:");
            }
            // Lists from the queue rather than the tree, so only applications that really got
            // queued appear.
            foreach (Utils.JobInQueue ss in Program.JobsInQueueQ.Jobs)
            {
                ListBoxDescriptionXAdd(_productNodeColorInDescription, "\t-" + ss.ProductNameInThisSetup);
            }
            ListBoxdescriptionRefresh();
        }

        /// <summary>
        /// Turns off the initial-selection flag before rebuilding, then clears all node states,
        /// recomputes the queue (now empty) and rewrites the tree summary. The summary is then
        /// wiped again so only the single "No application" line is shown.
        /// </summary>
        private void buttonClearAll_Click(object sender, EventArgs e)
        {
            Program.CommandArguments.bInitialSelectionsUsed = false;
            GetProductGroupsTreeNodes();
            FolderTreeD.SetNewStateOnSubNodes(folderTreeD1.Nodes, true, false, false);
            SaveAllSelectedApplicationsInJobsInQueue();
            InitializeFolderTreeD1();
            ListBoxdescriptionClear();
            ListBoxDescriptionXAdd(Color.Black, "No application is selected for install/upgrade.");
            ListBoxdescriptionRefresh();
        }

        /// <summary>
        /// Runs when the form loads, after the constructor. Restores selections from the queue into
        /// the tree, then recomputes the queue and the status label from the tree.
        /// </summary>
        private void treeViewProductList_Load(object sender, EventArgs e)
        {
            Program.GetAllSelectedApplicationsFromJobsInQueue();
            SaveAllSelectedApplicationsInJobsInQueue();
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            // Saves the queue again before closing, so the install step sees the current tree
            // selection.
            SaveAllSelectedApplicationsInJobsInQueue();
            Program.NextDlg = Program.NextDialog.RunInstall;
            Program.CurrentDialogPosition = Location;
            Close();
        }

        /// <summary>
        /// A product node gets its own description and a refreshed icon; a group node gets the
        /// combined description of the applications it contains.
        /// </summary>
        private void folderTreeD1_AfterSelect(object sender, TreeViewEventArgs e)
        {
            if (e.Node is ProductNode)
            {
                ProductNode pn = (ProductNode) e.Node;
                UpdateProductNodeDescription(pn);
                pn.refreshIcon();
            }

            if (e.Node is ProductGroupNode)
            {
                UpdateProductGroupDescription();
            }
        }

        /// <summary>
        /// Returns without change when nothing is selected or the selection is not a group.
        /// Otherwise it rebuilds the description: optional italic group text, the sorted unique
        /// application lines, then red lines for applications in the package that are not checked.
        /// </summary>
        private void UpdateProductGroupDescription()
        {
            if (folderTreeD1.SelectedNode == null)
            {
                return;
            }

            ProductGroupNode pn = folderTreeD1.SelectedNode as ProductGroupNode;
            if (pn == null)
            {
                return;
            }
            ListBoxdescriptionClear();
            if (pn.ProductGroupDescription.Length > 0)
            {
                // Added straight to the buffer so the group text keeps its italic style when it is
                // wrapped.
                _listBoxDescriptionItems.Add(new DescriptionListBoxItem(_groupNodeColorInDescriptionHeader, pn.ProductGroupDescription, FontStyle.Italic, Fontscale));
                ListBoxDescriptionXAdd(Color.Black, "");
            }

            ListBoxDescriptionXAdd(Color.Black, "Applications in group:");

            List<DescriptionListBoxItem> thisDescriptionList = new List<DescriptionListBoxItem>();
            GetProductDescriptions(pn, thisDescriptionList);
            // Sort uses DescriptionListBoxItem.CompareTo, an ordinal compare on Message, so
            // upper-case text sorts before lower-case (for example "B..." before "a...").
            thisDescriptionList.Sort();

            foreach (DescriptionListBoxItem descrLine in thisDescriptionList)
            {
                ListBoxDescriptionXAdd(new List<DescriptionListBoxItem>() { descrLine });
            }

            pn.RefreshIcon();
            {
                List<string> products = new List<string>();
                foreach (ProductNode productNode in pn.OtherProductsIncludedInPackage)
                {
                    // Marks an application in red when it is unchecked and either installable with
                    // no newer version installed, or has an install-file condition whose state is
                    // false.
                    if ((!productNode.info.ANewerVersionIsInstalled && productNode.info.ProductCanBeInstalled() && !productNode.Info.NodeProp.Checked) ||
                        (!string.IsNullOrEmpty(productNode.InstallPackagesInfo.InstallFileCondition) && !productNode.InstallPackagesInfo.InstallFileConditionState && !productNode.Info.NodeProp.Checked))
                    {
                        foreach (DescriptionListBoxItem descrLine in productNode.getProductNameAndInstallStatusInCurrentSetupFolder(true))
                        {
                            descrLine.ItemColor = Color.Red;
                            ListBoxDescriptionXAdd(new List<DescriptionListBoxItem>() { descrLine });
                        }
                    }
                }
                ListBoxDescriptionXAdd(Color.Red, "");

                foreach (string item in products)
                {
                    ListBoxDescriptionXAdd(Color.Black, item);
                }
                ListBoxdescriptionRefresh();
            }
        }

        /// <summary>
        /// Walks the group recursively. Nodes whose type is exactly ProductNode add their lines;
        /// every other child is cast to ProductGroupNode and searched in turn, so children must be
        /// one of these two types.
        /// </summary>
        private static void GetProductDescriptions(ProductGroupNode pn, List<DescriptionListBoxItem> thisDescriptionList)
        {
            if (thisDescriptionList == null)
            {
                thisDescriptionList = new List<DescriptionListBoxItem>();
            }
            foreach (TreeNode t in pn.Nodes)
            {
                if (t.GetType() == typeof(ProductNode))
                {
                    ProductNode t1 = (ProductNode) t;
                    // A line is skipped when one with an equal Message is already collected, so an
                    // application that appears in several subgroups is listed once.
                    foreach (DescriptionListBoxItem line in t1.getProductNameAndInstallStatusInCurrentSetupFolder(true))
                    {
                        // To ignore similar descriptions
                        if (thisDescriptionList.Find(o => o.Message.Equals(line.Message)) == null)
                        {
                            thisDescriptionList.Add(line);
                        }
                    }
                    continue;
                }
                GetProductDescriptions((ProductGroupNode) t, thisDescriptionList);
            }
        }

        /// <summary>
        /// Clears and rebuilds the description for one application: italic description text, then
        /// the setup-folder status lines, then installed versions when at least one version is
        /// installed.
        /// </summary>
        private void UpdateProductNodeDescription(ProductNode pn)
        {
            ListBoxdescriptionClear();

            if (!string.IsNullOrEmpty(pn.Info.ProductDescription))
            {
                List<DescriptionListBoxItem> descrBitems = new List<DescriptionListBoxItem>();
                descrBitems.Add(new DescriptionListBoxItem(_productNodeColorInDescriptionHeader, pn.Info.ProductDescription + "\n", FontStyle.Italic, Fontscale));
                ListBoxDescriptionXAdd(descrBitems);
            }

            if (pn.Info.NodeProp.ProductIsAvailableInSetupFolder)
            {
                ListBoxDescriptionXAdd(_productNodeColorInDescriptionHeader, "Contained in this installation:");
            }

            ListBoxDescriptionXAdd(pn.getProductNameAndInstallStatusInCurrentSetupFolder(false));

            if (pn.info.OneVersionIsInstalled)
            {
                ListBoxDescriptionXAdd(_productNodeColorInDescriptionHeader, "");
                ListBoxDescriptionXAdd(_productNodeColorInDescriptionHeader, "Installed versions on this computer:");
                ListBoxDescriptionXAdd(pn.getProductInstalledOnThiscomputer());
            }
            ListBoxdescriptionRefresh();
        }

        private void folderTreeD1_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
        }

        private void folderTreeD1_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Space toggles the selected node like an icon click, then applies
            // SetNewStateOnSubNodes to the whole tree.
            if (e.KeyChar.Equals(' ') && folderTreeD1.SelectedNode != null)
            {
                UpdateNodeState(folderTreeD1.SelectedNode, true);
                FolderTreeD.SetNewStateOnSubNodes(folderTreeD1.Nodes, false, false, false);
            }
        }

        private void folderTreeD1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // Selects the node under the cursor first, so clicks on the icon or the text also move
            // the selection.
            TreeNode node = folderTreeD1.GetNodeAt(e.X, e.Y);
            folderTreeD1.SelectedNode = node;
            // The state icon takes the 16 pixels left of the text bounds. With Bounds.X = 40, a
            // click at X < 24 is ignored, 24 to 39 toggles the node, and 40 or more only selects
            // it; the final tree-wide update runs for both of the last two cases.
            if (e.X < e.Node.Bounds.X - 16)
            {
                return; // No icon clicked
            }
            if (e.X < e.Node.Bounds.X) // Icon clicked
            {
                UpdateNodeState(e.Node, true);
            }
            FolderTreeD.SetNewStateOnSubNodes(folderTreeD1.Nodes, false, false, true);
        }

        /// <summary>
        /// With changeNodeState true the node's checked state is inverted; with false the current
        /// state is applied again. A group passes the resulting state to all its subnodes. The
        /// queue is recomputed at the end in every case.
        /// </summary>
        private void UpdateNodeState(TreeNode tNode, bool changeNodeState)
        {
            ProductNode productNode = tNode as ProductNode;
            if (productNode != null)
            {
                if (changeNodeState)
                {
                    productNode.SetNewProductNodeState(!productNode.info.Checked, false);
                }
                else
                {
                    productNode.SetNewProductNodeState(productNode.info.Checked, false);
                }

                UpdateProductNodeDescription(productNode);
            }

            ProductGroupNode productGroupNode = tNode as ProductGroupNode;
            if (productGroupNode != null)
            {
                bool childNodeState;
                if (changeNodeState)
                {
                    childNodeState = !productGroupNode._checked;
                }
                else
                {
                    childNodeState = productGroupNode._checked;
                }
                productGroupNode.SetProductGroupNodeState(childNodeState);
                FolderTreeD.SetNewStateOnSubNodes(productGroupNode.Nodes, changeNodeState, childNodeState, true);
                productGroupNode.RefreshIcon();
                UpdateProductGroupDescription();
            }
            SaveAllSelectedApplicationsInJobsInQueue();
        }

        private void listBoxDescription_DrawItem(object sender, DrawItemEventArgs e)
        {
            // Index -1 arrives when the list is empty; there is no item to draw.
            if (e.Index == -1)
            {
                return;
            }
            DescriptionListBoxItem lbi = listBoxDescription.Items[e.Index] as DescriptionListBoxItem;
            if (lbi != null)
            {
                using (SolidBrush sb = new SolidBrush(lbi.ItemColor))
                {
                    e.DrawBackground();

                    Rectangle bounds = e.Bounds;

                    // The bounds move right by the icon width before the icon is drawn and again
                    // after it. With a 16-pixel icon and e.Bounds.X = 0, the icon is drawn at 16
                    // and the text starts at 32.
                    if (lbi.ItemIcon != null)
                    {
                        // extra indent for the bitmap
                        bounds.X += lbi.ItemIcon.Width;

                        // position drawing for the bitmap
                        e.Graphics.DrawImageUnscaled(lbi.ItemIcon, bounds);

                        // indent remaining text
                        bounds.X += lbi.ItemIcon.Width;
                    }

                    // Tabs are drawn as two spaces; the text uses the item's colour through the
                    // brush created for this draw.
                    e.Graphics.DrawString(lbi.Message.Replace("\t", "  "), lbi.LbFont, sb, bounds, StringFormat.GenericTypographic);
                    e.DrawFocusRectangle();
                    Font f = lbi.LbFont ?? new Font(((TreeView) sender).Font, FontStyle.Regular);
                    // Horizontal size has to be updated each time the horizontal extent is changed in order to avoid a cut off horizontal scroll bar.
                    int drawStringWitdh = (int) e.Graphics.MeasureString(lbi.Message, f).Width + bounds.X;
                    // HorizontalExtent only grows here, up to the widest line drawn so far;
                    // ListBoxdescriptionClear resets it to 0 so a shorter description can shrink
                    // the scroll range.
                    if (listBoxDescription.HorizontalExtent < drawStringWitdh)
                    {
                        listBoxDescription.HorizontalExtent = drawStringWitdh;
                    }
                }
            }
        }

        private void folderTreeD1_MouseMove(object sender, MouseEventArgs e)
        {
        }

        private void folderTreeD1_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Nodes with zero bounds are not on screen, so nothing is drawn.
            if (e.Node.Bounds.Bottom == 0 && e.Node.Bounds.Height == 0)
            {
                return; // ignore this one, pointed out by the MSDN
            }

            Color col;
            Brush theBrush;
            // A selected group node gets a dark blue background and a selected application a blue
            // one, both with highlight text colour; unselected nodes are drawn black on white.
            if ((e.State & TreeNodeStates.Selected) != 0)
            {
                // Draw the background and node text for a selected node.
                theBrush = e.Node is ProductGroupNode ? Brushes.DarkBlue : Brushes.Blue;
                col = Color.FromKnownColor(KnownColor.HighlightText);
            }
            else
            {
                theBrush = Brushes.White;
                col = Color.Black;
            }

            // The font size is scaled down from the current Graphics DPI the same way as in the
            // constructor, and the measured width is scaled back up by Fontscale to size the
            // highlight.
            float fontscale = e.Graphics.DpiX / 96.0f;
            Font font = new Font("Microsoft Sans Serif", (8.25f / fontscale), FontStyle.Regular, GraphicsUnit.Point, 0);
            float msgLength = e.Graphics.MeasureString(e.Node.Text, font).Width;
            Rectangle bounds = e.Node.Bounds;
            bounds.Width = (int) (msgLength * Fontscale);

            // Groups that have an icon draw it in a square inset by 2 pixels at the left of the
            // bounds, and move the text 20 pixels to the right; every other node draws text only.
            // The font is disposed on both paths.
            if (!(e.Node is ProductNode))
            {
                if (((ProductGroupNode) e.Node).ProductGroupIcon != null)
                {
                    Rectangle iconlocation = bounds;
                    iconlocation.Width = iconlocation.Height; // Square icon
                    iconlocation.Inflate(-2, -2); // just make it a little smaller.
                    bounds.X += 18 + 2;
                    e.Graphics.FillRectangle(theBrush, Rectangle.Inflate(bounds, 0, 0));
                    TextRenderer.DrawText(e.Graphics, e.Node.Text, font, Rectangle.Inflate(bounds, 0, 0), col, Color.Empty, TextFormatFlags.Default);
                    e.Graphics.DrawIcon(((ProductGroupNode) e.Node).ProductGroupIcon, iconlocation);
                    font.Dispose();
                    return;
                }
            }
            e.Graphics.FillRectangle(theBrush, Rectangle.Inflate(bounds, 0, 0));
            TextRenderer.DrawText(e.Graphics, e.Node.Text, font, bounds, col, Color.Empty, TextFormatFlags.Default);
            font.Dispose();
        }

        /// <summary>
        /// Keeps the left edge and widens the node bounds by the tag text width plus 6. With X =
        /// 10, Width = 50 and a width of 40: Offset moves X to 30, Inflate by 20 gives X = 10 and
        /// Width = 90.
        /// </summary>
        private Rectangle NodeBounds(TreeNode node)
        {
            Rectangle measureBounds = node.Bounds;

            using (Graphics g = folderTreeD1.CreateGraphics())
            {
                int width = (int) g.MeasureString(node.Text, _tagFont).Width + 6;
                measureBounds.Offset(width/2, 0);
                measureBounds = Rectangle.Inflate(measureBounds, width/2, 0);
            }
            return measureBounds;
        }

        /// <summary>
        /// Copies the checkbox into the show-all setting and rebuilds the tree, then recomputes the
        /// queue and explains which packages the tree now lists.
        /// </summary>
        private void checkBoxShowAllAvailableMelvenixSoftwareApplications_CheckedChanged(object sender, EventArgs e)
        {
            Program.CommandArguments.bInitialSelectionsUsed = false;
            Program.AppConfig.ShowAllInstallingProductGroups = checkBoxShowAllAvailableMelvenixSoftwareGroups.Checked;
            folderTreeD1.InitializeTree();
            ListBoxdescriptionClear();

            SaveAllSelectedApplicationsInJobsInQueue();
            if (Program.AppConfig.ShowAllInstallingProductGroups)
            {
                ListBoxDescriptionXAdd(Color.Black, "In the tree view on left side, all application packages that contains installed applications, or contains applications available for installation are shown.");
            }
            else
            {
                ListBoxDescriptionXAdd(Color.Black, "In the tree view on left side, only application packages available for installation are shown (complete packages, that contains all applications).");
            }

            ListBoxdescriptionRefresh();
        }

        /// <summary>
        /// Reads createdPackageConfiguarion directly; the constructor hides this button when that
        /// configuration is null or empty.
        /// </summary>
        private void buttonShowPackageContents_Click(object sender, EventArgs e)
        {
            ListBoxdescriptionClear();
            ListBoxDescriptionXAdd(new List<DescriptionListBoxItem>()
                {
                    new DescriptionListBoxItem(_productNodeColorInDescriptionHeader,
                             "Using MELVENIX GL - Softwareinstaller version: " + FileVersionInfo.GetVersionInfo(System.Reflection.Assembly.GetExecutingAssembly().Location).FileVersion +
                             "\n" + "Package: '" +
                             Program.AppConfig.createdPackageConfiguarion.packageContets.packageName +
                             "'\n" +
                             "was created: " +
                             Program.AppConfig.createdPackageConfiguarion.CreationDate.ToLongDateString() +
                             ", containing these applications:",
                             FontStyle.Regular, Fontscale)
                }
                );

            foreach (CreatedPackageConfiguration.includedProduct aapkg in Program.AppConfig.createdPackageConfiguarion.packageContets.includedApplication)
            {
                Color fontColor = Color.Black;
                string versionString = "";
                // D-versions are violet and release packages blue. Any other package is dark
                // goldenrod or red, with its status text added after the version.
                if ((CreatedPackageConfiguration.GetSesamDorVversion(aapkg.dorVversion)).Equals(CreatedPackageConfiguration.SesamDorVversion.D_version))
                {
                    fontColor = Color.Violet;
                    versionString = ", D-version";
                    versionString += " (" + aapkg.PackageStatusToString() + ")";
                }
                else if (aapkg.PackageStatus.HasFlag(CreatedPackageConfiguration.PkgStatusValue.Release))
                {
                    fontColor = Color.Blue;
                }
                else
                {
                    // HasFlag with the combined value is true only when both InAcceptance and
                    // NoMatchForSearchCriteria are set; any other non-release status is drawn in
                    // red.
                    if (aapkg.PackageStatus.HasFlag(CreatedPackageConfiguration.PkgStatusValue.InAcceptance | CreatedPackageConfiguration.PkgStatusValue.NoMatchForSearchCriteria))
                    {
                        fontColor = Color.DarkGoldenrod;
                    }
                    else
                    {
                        fontColor = Color.Red;
                    }
                    versionString += " (" + aapkg.PackageStatusToString() + ")";
                }
                ListBoxDescriptionXAdd(fontColor, "\t" + aapkg.productName + ", " + aapkg.productVersion + versionString);
            }
            ListBoxdescriptionRefresh();
        }

        /// <summary>
        /// Only buffers the line with regular style; ListBoxdescriptionRefresh must run before it
        /// becomes visible.
        /// </summary>
        private void ListBoxDescriptionXAdd(Color color, string text)
        {
            _listBoxDescriptionItems.Add(new DescriptionListBoxItem(color, text, FontStyle.Regular, Fontscale));
        }

        /// <summary>
        /// Appends the given items as they are, keeping their colour and style, for example the red
        /// lines or an italic header.
        /// </summary>
        private void ListBoxDescriptionXAdd(List<DescriptionListBoxItem> descrItems)
        {
            foreach (DescriptionListBoxItem item in descrItems)
            {
                _listBoxDescriptionItems.Add(item);
            }
        }

        /// <summary>
        /// Replaces the buffer, empties the list box and resets the horizontal scroll range, so the
        /// next refresh starts from nothing.
        /// </summary>
        private void ListBoxdescriptionClear()
        {
            _listBoxDescriptionItems = new List<DescriptionListBoxItem>();
            listBoxDescription.Items.Clear();
            listBoxDescription.HorizontalExtent = 0;
        }

        /// <summary>
        /// Appends and does not clear the list box, so callers clear first or lines appear twice.
        /// Each item first gets the shared wrap width and font, then its wrapped lines are added in
        /// buffer order.
        /// </summary>
        private void ListBoxdescriptionRefresh()
        {
            foreach (var item in _listBoxDescriptionItems)
            {
                item.RefreshSize(Program.AppConfig.DescriptionHorisontalExtent, _descrFont);
            }
            foreach (var item in _listBoxDescriptionItems)
            {
                foreach (var ditem in item.GetEnumList())
                {
                    listBoxDescription.Items.Add(ditem);
                }
            }
        }

        /// <summary>
        /// One description entry holding text, colour, font and an optional icon. Buffered entries
        /// are split into one display item per wrapped line by GetEnumList.
        /// </summary>
        public class DescriptionListBoxItem : IComparable<DescriptionListBoxItem>, IDisposable
        {
            #region dispose
            // Flag: Has Dispose already been called?
            bool disposed;

            // Protected implementation of Dispose pattern.
            private void Dispose(bool disposing)
            {
                if (disposed)
                    return;

                if (disposing)
                {
                    LbFont.Dispose();
                }
                disposed = true;
            }

            public void Dispose()
            {
                Dispose(true);
            }

            #endregion dispose

            /// <summary>
            /// Default wrap width is the configured extent times 100 / 90 in integer arithmetic;
            /// for example 540 gives 600. RefreshSize overwrites it before wrapping.
            /// </summary>
            private int _witdh = Program.AppConfig.DescriptionHorisontalExtent * 100 / 90;

            public DescriptionListBoxItem(Color c, string m, FontStyle fontStyle, float fontScale)
            {
                ItemColor = c;
                Message = m;
                SolidBrush = new SolidBrush(c);
                _lbFontStyle = fontStyle;
                // Font size is divided by the scale for the same reason as the form fonts: it
                // keeps the pixel height constant when DPI is above 96.
                LbFont = new Font("Microsoft Sans Serif", 8.25f/fontScale, _lbFontStyle, GraphicsUnit.Point, 0);
            }

            public Image ItemIcon { get; set; }

            public Color ItemColor { get; set; }

            public string Message { get; set; }

            internal Font LbFont;
            private readonly FontStyle _lbFontStyle;

            SolidBrush SolidBrush { [UsedImplicitly] get; set; }

            /// <summary>
            /// Ordinal comparison of Message, used by the sort of group descriptions.
            /// </summary>
            public int CompareTo(DescriptionListBoxItem newOther)
            {
                return string.Compare(Message, newOther.Message, StringComparison.Ordinal);
            }

            /// <summary>
            /// Called by ListBoxdescriptionRefresh with the list box width and _descrFont; the
            /// wrapping in GetEnumList measures with this font.
            /// </summary>
            public void RefreshSize(int witdh, Font lbFont)
            {
                _witdh = witdh;
                LbFont = lbFont;
            }

            public IEnumerable<DescriptionListBoxItem> GetEnumList()
            {
                // Throws when the width is zero. Otherwise it wraps Message to the width minus the
                // width of five underscores, measured in the current font, as a margin. Each
                // wrapped line becomes a new item with the same colour and style, built with the
                // static Fontscale. The icon is not copied, which is why the icon legend adds its
                // items to the list box directly.
                if (_witdh == 0)
                {
                    throw new Exception("Cannot display description when with is not set!");
                }

                // NOTE: Don't use _ character in the description, it expands indefinitely.
                // _ would be useful for "Underline" but there is not used anyway.
                IEnumerable<string> lines = Utils.WrapTextList(Message, _witdh - TextRenderer.MeasureText("_____", LbFont).Width, LbFont);

                List<DescriptionListBoxItem> _myItems = new List<DescriptionListBoxItem>();
                foreach (string listItem in lines)
                {
                    _myItems.Add(new DescriptionListBoxItem(ItemColor, listItem, _lbFontStyle, Fontscale));
                }
                return _myItems;
            }
        }

        /// <summary>
        /// ControlKey is set while Ctrl is held; Controlcharacter is the upper-case key name
        /// pressed after Ctrl.
        /// </summary>
        private class ControlKeyPressed
        {
            internal bool ControlKey;
            internal string Controlcharacter;
        }

        private void FormApplicationsSelections_KeyPress(object sender, KeyPressEventArgs e)
        {
            KeyPressCommon(e);
        }

        private void FormApplicationsSelections_KeyDown(object sender, KeyEventArgs e)
        {
            KeyDownCommon(e);
        }

        private void buttonSelectAll_KeyDown(object sender, KeyEventArgs e)
        {
            KeyDownCommon(e);
        }

        /// <summary>
        /// The key is recorded before the Ctrl flag is updated, so only a key that follows an
        /// earlier Ctrl KeyDown is stored. Pressing Ctrl then A sets ControlKey true and then
        /// Controlcharacter to "A".
        /// </summary>
        private void KeyDownCommon(KeyEventArgs e)
        {
            if (_controlKeyPressed.ControlKey)
            {
                _controlKeyPressed.Controlcharacter = e.KeyCode.ToString().ToUpper();
            }
            if (e.KeyCode.Equals(Keys.ControlKey))
            {
                _controlKeyPressed.ControlKey = true;
            }
            else
            {
                // A key pressed after Ctrl was let go ends the Ctrl state.
                _controlKeyPressed.ControlKey = e.Control;
            }
        }

        private void buttonSelectAll_KeyPress(object sender, KeyPressEventArgs e)
        {
            KeyPressCommon(e);
        }

        /// <summary>
        /// Ctrl+A flips the show-all setting and rebuilds the tree. Any key press while the Ctrl
        /// state is set is marked handled and ends that state, so each chord acts once.
        /// </summary>
        private void KeyPressCommon(KeyPressEventArgs e)
        {
            if (_controlKeyPressed.ControlKey)
            {
                if (_controlKeyPressed.Controlcharacter.Equals("A"))
                {
                    Program.AppConfig.ShowAllInstallingProductGroups = !Program.AppConfig.ShowAllInstallingProductGroups;
                    GetProductGroupsTreeNodes();
                }

                e.Handled = true;
                _controlKeyPressed.ControlKey = false;
            }
        }

        private void buttonShowIconAnnotations_Click(object sender, EventArgs e)
        {
            // Writes straight to the list box and bypasses the buffer and wrapping, so the icons
            // stay on each line and _listBoxDescriptionItems keeps its earlier contents.
            listBoxDescription.Items.Clear();
            string packageStatusSummary = "";
            listBoxDescription.Items.Add(new DescriptionListBoxItem(Color.Blue, "Application nodes icons descriptions" + packageStatusSummary + ":", FontStyle.Italic, Fontscale));
            // Walks every NodeiconIndex value once for application icons and once for group icons;
            // AddIconDescriptionLine drops values missing from the matching in-use list.
            foreach (NodeiconIndex nodeIndex in Enum.GetValues(typeof (NodeiconIndex)))
            {
                AddIconDescriptionLine(nodeIndex, GetIconDescription(nodeIndex, true), ProductNode.StatusProductsIconsInUse.Contains((int) nodeIndex));
            }
            listBoxDescription.Items.Add(new DescriptionListBoxItem(Color.Blue, "", FontStyle.Italic, Fontscale));
            listBoxDescription.Items.Add(new DescriptionListBoxItem(Color.Blue, "Application group nodes icons descriptions" + packageStatusSummary + ":", FontStyle.Italic, Fontscale));
            foreach (NodeiconIndex nodeIndex in Enum.GetValues(typeof (NodeiconIndex)))
            {
                AddIconDescriptionLine(nodeIndex, GetIconDescription(nodeIndex, false), ProductGroupNode.StatusGroupIconsInUse.Contains((int) nodeIndex));
            }
        }

        /// <summary>
        /// Returns the legend text for an icon, with different wording for application and group
        /// nodes; values with no case return an empty string.
        /// </summary>
        private static string GetIconDescription(NodeiconIndex nodeIndex, bool iSproductNode)
        {
            if (iSproductNode)
            {
                switch (nodeIndex)
                {
                        // Product nodes
                        // -------------
                    case NodeiconIndex.Unchecked:
                        return ("The application is not installed and is not checked for installation");

                    case NodeiconIndex.CheckedBlack:
                        return ("The application is checked for installation");

                    case NodeiconIndex.Disabled:
                        return ("Setup files do not exist");

                    case NodeiconIndex.CheckPartly:
                        return ("A version of this application is installed, the available version is not checked for installation");

                    case NodeiconIndex.CheckedBlue:
                        return ("The application in the setup folder is installed");

                    case NodeiconIndex.CheckedBlueViolet:
                        return ("A newer version of the application is installed");

                    case NodeiconIndex.CheckedBluePartly:
                        return ("An upgrade for existing version is available, not checked for installation");

                    case NodeiconIndex.CheckedBluePartlyRed:
                        return ("This application is installed, setup files do not exist");

                    case NodeiconIndex.UncheckedRed:
                        return ("This application is not installed and setup files do not exist");

                    case NodeiconIndex.CheckedRed:
                        return ("This application is installed, setup files do not exist");

                    default:
                        return "";
                }
            }
            switch (nodeIndex)
            {
                    // Package nodes
                    // -------------
                case NodeiconIndex.Unchecked:
                    return ("No application in group is installed or selected for installation");

                case NodeiconIndex.CheckedBlack:
                    return ("All available applications in group are selected for installation");

                case NodeiconIndex.CheckPartly:
                    return ("At least one application (but not all available) in group is selected for installation");

                case NodeiconIndex.CheckedBlue:
                    return ("All applications in group are installed");

                case NodeiconIndex.CheckedBluePartly:
                    return ("All applications in group are installed, but not all applications are available in setup folder");

                case NodeiconIndex.UncheckPartly:
                    return ("At least one application in group is installed, but none is checked for installation");

                case NodeiconIndex.UncheckPartlyRed:
                    return ("At least one application in group is installed, some applications in group are not available for installation");

                case NodeiconIndex.CheckedBluePartlyRed:
                    return ("All applications are installed, no application is selected, setup files for some applications are not available");

                case NodeiconIndex.UncheckedRed:
                    return ("No application in group is installed and some setup files for this group are missing");

                case NodeiconIndex.CheckedRed:
                    return ("At least one application is selected for installation, setup files for at least one application in group is missing");

                case NodeiconIndex.CheckPartlyRed:
                    return ("At least one application in group is installed and setup files for some applications are missing");

                default:
                    return "";
            }
        }        

        /// <summary>
        /// Nothing is added for icons that are not in use. The icon is taken from imageList1 by the
        /// enum's integer value, so NodeiconIndex values must match the image order in the list.
        /// </summary>
        private void AddIconDescriptionLine(NodeiconIndex nodeIdx, string iconDescription, bool iconInUse)
        {
            FontStyle boldOrNot = FontStyle.Regular;
            if (!iconInUse)
            {
                return; // Don't show lines that cannot be present in configuration
            }
            DescriptionListBoxItem descriptionLine = new DescriptionListBoxItem(Color.Black, iconDescription, boldOrNot, Fontscale)
                {
                    ItemIcon = imageList1.Images[(int) nodeIdx]
                };

            listBoxDescription.Items.Add(descriptionLine);
        }

        /// <summary>
        /// Makes every menu item and the strip itself visible each time the menu opens.
        /// </summary>
        private void contextMenuStripApplicationsSelections_Opening(object sender, CancelEventArgs e)
        {
            foreach (ToolStripItem item in contextMenuStripApplicationsSelections.Items)
            {
                item.Visible = true;
            }
            contextMenuStripApplicationsSelections.Visible = true;
        }

        /// <summary>
        /// Joins every description line, already wrapped, with CRLF. The clipboard is set only when
        /// there is text, because Clipboard.SetText rejects an empty string.
        /// </summary>
        private void contextMenuStripApplicationsSelections_Click(object sender, EventArgs e)
        {
            string descriptionText = "";
            foreach (var thisItem in listBoxDescription.Items)
            {
                DescriptionListBoxItem line = thisItem as DescriptionListBoxItem;
                if (line != null)
                {
                    descriptionText += line.Message + "\r\n";
                }
            }
            if (descriptionText.Length > 0)
            {
                Clipboard.SetText(descriptionText);
            }
        }

    }
}
