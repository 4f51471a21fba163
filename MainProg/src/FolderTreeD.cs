/*
 * Builds a tree of product groups from the ProductGroups table of the product configuration
 * dataset. InitializeTree adds the DnvsApp groups first, sets check states from preselections or
 * queued jobs, and prunes groups. It then collects the products that the remaining groups include
 * in their packages and adds them under the Common and Redist groups. The order matters: the
 * in-use list is built only from groups that survive pruning. Static helpers walk node collections
 * recursively to apply check states, refresh icons and tooltips, and turn checked products into
 * install, upgrade or downgrade jobs in Program.JobsInQueueQ.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;

namespace MainProg
{
    [Localizable(false)]
    public class FolderTreeD : TreeView, ISupportInitialize
    {
        /// <summary>
        /// This is true between BeginInit and EndInit. It lets InitializeTree rebuild the nodes
        /// even in design mode.
        /// </summary>
        private bool _inInit;
        /// <summary>
        /// Holds products gathered from app groups' packages, with each name kept once
        /// (case-insensitive). The list is recreated on every InitializeTree and used to fill the
        /// Common and Redist groups.
        /// </summary>
        internal List<ProductNode> CommonAndRedistsAppsInUse = new List<ProductNode>();

        public FolderTreeD()
            : base()
        {
            CheckBoxes = false;
            // Children are ordered by node text, ordinal and ignoring case.
            TreeViewNodeSorter = new NodeSorter();
        }

        protected override void OnCreateControl()
        {
            base.OnCreateControl();
            CheckBoxes = false;
        }

        internal void InitializeTree()
        {
            // Nodes are rebuilt at run time, or in design mode only during BeginInit/EndInit.
            // Otherwise the existing nodes are kept and only the selection and pruning steps run.
            if (DesignMode == false ||
                _inInit == true)
            {
                Nodes.Clear();

                AddTopNodes(Utils.EnumProductCategory.DnvsApp);
            }
            SelectProductsAndProductGroupNodesInUse();

            removeGroupsToBeDeleted(Nodes);

            // This resets the list so products collected on an earlier call do not carry over.
            CommonAndRedistsAppsInUse = new List<ProductNode>();

            if (Nodes.Count > 0)
            {
                // Products are collected only from groups still present after pruning, so a
                // product used only by a removed group is not shown.
                GetCommonAppsAndRedistsInUse(Nodes);

                IEnumerable<Utils.EnumProductCategory> enumProductCategories = new List<Utils.EnumProductCategory>
                {
                    Utils.EnumProductCategory.Common,
                    Utils.EnumProductCategory.Redist
                };
                foreach (Utils.EnumProductCategory cat in enumProductCategories)
                {
                    AddTopNodes(cat);
                }
                // Each collected product is added to every top-level group whose category equals
                // the product's own category. The group icon is refreshed after its children are
                // added.
                foreach (ProductGroupNode n in Nodes.OfType<ProductGroupNode>())
                {
                    foreach (ProductNode usedcommonapp in CommonAndRedistsAppsInUse)
                    {
                        if (usedcommonapp.Info.ProdCategory.Equals(n.ProdCategory))
                        {
                            n.Nodes.Add(usedcommonapp);
                        }
                    }
                    n.RefreshIcon();
                }
            }
        }

        //removes the given group nodes so their products are not shown in the window
        internal static void RemoveNodes(TreeNodeCollection nodesToBeRemoved)
        {
            // The loop runs backwards so that removing a node does not shift the indexes still to
            // visit. Only group nodes are removed; other nodes stay. Example: for [group A,
            // product P, group B], both groups go and P remains.
            for (int i = nodesToBeRemoved.Count - 1; i > -1; i--)
            {
                var nd = nodesToBeRemoved[i] as ProductGroupNode;
                if (nd != null)
                {
                    removeGroupsToBeDeleted(nd.Nodes);
                    nd.Remove();
                }
            }
        }

        /// <summary>
        /// Depth-first pruning. Nested groups are handled before their parent is tested, and only
        /// DnvsApp groups can be removed.
        /// </summary>
        private static void removeGroupsToBeDeleted(TreeNodeCollection removeGroupsNotInUseOnThisTreeNodes)
        {
            for (int i = removeGroupsNotInUseOnThisTreeNodes.Count - 1; i > -1; i--)
            {
                var n = removeGroupsNotInUseOnThisTreeNodes[i] as ProductGroupNode;
                if (n != null)
                {
                    removeGroupsToBeDeleted(n.Nodes);
                    if (n.ProdCategory == Utils.EnumProductCategory.DnvsApp)
                    {
                        // A group is removed when its core product neither exists nor is
                        // installed. It is also removed when ShowAllInstallingProductGroups is off
                        // and not all of its products are available.
                        if ((!n.BCoreProductExistsOrIsInstalled &&
                            n.ProdCategory == Utils.EnumProductCategory.DnvsApp) ||
                            (!Program.AppConfig.ShowAllInstallingProductGroups &&
                            !n.BAllProductsInGroupIsAvailable))
                        {
                            // This case-insensitive prefix test keeps the "All applications" group
                            // here. SelectProductsAndProductGroupNodesInUse removes it separately,
                            // using a case-sensitive test.
                            if (!n.Text.StartsWith("All applications", StringComparison.InvariantCultureIgnoreCase))
                                n.Remove();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds one top-level node for each ProductGroups row whose GroupIsMemberOfProductGroup is
        /// null and whose category maps to dbProdCat. Rows with that column set are skipped.
        /// </summary>
        private void AddTopNodes(Utils.EnumProductCategory dbProdCat)
        {
            foreach (InstallPackagesDataSet.ProductGroupsRow r in Program.AppConfig.ProdDataFile.ProductConfigDs.ProductGroups)
            {
                string imageFile = "";
                if (!r.IsGroupIsMemberOfProductGroupNull())
                    { }
                else
                { 
                    // When the icon column is null, the node gets an empty image file name.
                    if (!r.IsgroupIconFileNull()) imageFile = r.groupIconFile;
                    if (Utils.GetprodCategory(r.DbProductGroupCategory).Equals(dbProdCat)) 
                    { 
                        var p = new ProductGroupNode(r.ProductGroup, 
                            r.ProductGroupNameShort, r.ProductGroupDescription, dbProdCat, imageFile, 
                            r.ShowAllApplicationsGroup);                    
                        LoadTree(p); Nodes.Add(p); 
                    }
                }
            }
        }

        internal void GetCommonAppsAndRedistsInUse(TreeNodeCollection nodes)
        {
            // Only ProductGroupNode children are visited. The recursion into each group's Nodes
            // reaches nested groups at any depth.
            foreach (ProductGroupNode tgn in from TreeNode node in nodes
                                             select node as ProductGroupNode
                                                 into tgn
                                                 where tgn != null
                                                 select tgn)
            {
                foreach (ProductNode thisnode in tgn.OtherProductsIncludedInPackage)
                {
                    // Names are compared ignoring case under the current culture. The first node
                    // found for a name is kept, and later nodes with the same name are ignored.
                    var n = CommonAndRedistsAppsInUse.Find(o => o.ProductName.Equals(thisnode.ProductName, StringComparison.CurrentCultureIgnoreCase));
                    if (n == null)
                        CommonAndRedistsAppsInUse.Add(thisnode);
                }

                GetCommonAppsAndRedistsInUse(tgn.Nodes);                
            }
        }

        /// <summary>
        /// There are three paths. With no initial selections and the install-application-or-group
        /// argument, preselected apps are applied between two refresh-only passes. With no initial
        /// selections otherwise, all eligible products are set to checked. When initial selections
        /// are used, selections are taken from queued jobs and then refreshed.
        /// </summary>
        private void SelectProductsAndProductGroupNodesInUse()
        {
            if (!Program.CommandArguments.bInitialSelectionsUsed)
            {
                if (Program.commandArguments.INSTALL_APPLICATION_OR_GROUP == true)
                {
                    SetNewStateOnSubNodes(Nodes, false, false, true);
                    Program.SetCheckStateFromListOfPreselectedApps();
                    SetNewStateOnSubNodes(Nodes, false, false, true);
                }
                else
                    SetNewStateOnSubNodes(Nodes, true, true, true);
            }
            else
            {
                Program.GetAllSelectedApplicationsFromJobsInQueue();

                SetNewStateOnSubNodes(Nodes, false, false, true);
            }

            // Example: with two top-level groups, where only one has both all products available
            // and ShowAllApplicationsGroup set, the flag ends up true.
            Program.BShowAllApplicationsGroupInSelectionDialog = false;
            foreach (ProductGroupNode tgn in from object node in Nodes select node as ProductGroupNode)
            {
                if (tgn.BAllProductsInGroupIsAvailable &&
                    tgn.ShowAllApplicationsGroup)
                    Program.BShowAllApplicationsGroupInSelectionDialog = true;
            }
            if (!Program.BShowAllApplicationsGroupInSelectionDialog)
            {
                for (int i = Nodes.Count - 1; i > -1; i--)
                {
                    // This prefix test is case-sensitive, unlike the one in
                    // removeGroupsToBeDeleted.
                    if (Nodes[i].Text.StartsWith("All applications"))
                        Nodes[i].Remove();
                }
            }
        }

        private void LoadTree(ProductGroupNode folder)
        {
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        }

        /// <summary>
        /// With setNewState false, the walk only refreshes icons and tooltips. With true, it also
        /// applies newState to eligible products, groups, and the products included in group
        /// packages.
        /// </summary>
        internal static void SetNewStateOnSubNodes(TreeNodeCollection nodes, bool setNewState, bool newState, bool bUseInheritCheck)
        {
            foreach (TreeNode node in nodes)
            {
                var pn = node as ProductNode;
                if (pn != null)
                {
                    // This amounts to: not installed, or a major update is available, or a minor
                    // upgrade is available. Installed products with neither keep their state but
                    // still have their icon and tooltip refreshed.
                    if (!pn.info.SetupVersionInstalled ||
                        (pn.info.SetupVersionInstalled && pn.info.ThisIsAMajorUpdate) ||
                        (pn.info.SetupVersionInstalled && pn.info.ProductMinorUpgrade))
                    {
                        if (setNewState) pn.SetNewProductNodeState(newState, bUseInheritCheck);
                    }
                    pn.refreshIcon();
                    pn.SetTooltipText();
                }

                var gn = node as ProductGroupNode;
                if (gn != null)
                {
                    if (setNewState)
                    {
                        gn.SetProductGroupNodeState(newState);

                        // Products included in the group's package get the new state without the
                        // eligibility test applied to tree products.
                        foreach (ProductNode productNode in gn.OtherProductsIncludedInPackage)
                        {
                            productNode.SetNewProductNodeState(newState, bUseInheritCheck);
                        }
                    }

                    // Child nodes are updated before the group icon is refreshed, so the icon
                    // reflects them.
                    SetNewStateOnSubNodes(node.Nodes, setNewState, newState, bUseInheritCheck);

                    gn.RefreshIcon();
                }
            }
        }

        /// <summary>
        /// Starts from an Install job and may change its action. Trace: with ProductMinorUpgrade
        /// and ProductMinorUpgradeSameRevision true and HigherRevision false, the first test sets
        /// Upgrade and the second overrides it to Downgrade.
        /// </summary>
        private static void AddProductInJobList(ProductNode instPkg)
        {
            var actualInstallPkg = new Utils.JobInQueue
            {
                ProductIndex = instPkg.ProductIndex,
                ProdCategory = instPkg.Info.ProdCategory,
                InstallAction = JobItemInWork.InstallAction.Install
            };

            if (instPkg.Info.NodeProp.ProductMinorUpgradeSameRevision ||
                instPkg.Info.NodeProp.ProductMinorUpgradeHigherRevision)
            {
                actualInstallPkg.InstallAction = JobItemInWork.InstallAction.Upgrade;
            }
            if (instPkg.Info.NodeProp.ProductMinorUpgrade &&
                !instPkg.Info.NodeProp.ProductMinorUpgradeHigherRevision)
            {
                actualInstallPkg.InstallAction = JobItemInWork.InstallAction.Downgrade;
            }
            // The name comes from the first InstnewPackage entry, so that list must be non-empty.
            actualInstallPkg.ProductNameInThisSetup = InstallPackage.GetProductNameExMelvenixSoftware
                (instPkg.InstallPackagesInfo.InstnewPackage[0].ProductNameInThisSetup);

            Program.JobsInQueueQ.AddInstallProduct(actualInstallPkg);
        }

        //add all Selected Applications in To JobsInQueue
        internal static void AddSelectedApplicationsToJobsQueue(TreeNodeCollection nodes)
        {
            // Nodes that are not products are searched recursively. A product is queued only if it
            // is checked for installation, and its own child nodes are not visited.
            foreach (TreeNode node in nodes)
            {
                var prodNode = node as ProductNode;
                if (prodNode != null)
                {
                    if (prodNode.info.CheckedForInstallation())
                    {
                        AddProductInJobList(prodNode);
                    }
                }
                else
                {
                    AddSelectedApplicationsToJobsQueue(node.Nodes);                    
                }
            }
        }

        /// <summary>
        /// BeginInit and EndInit only toggle _inInit, which InitializeTree reads.
        /// </summary>
        public void BeginInit()
        {
            _inInit = true;
        }

        public void EndInit()
        {
            _inInit = false;
        }

        public class NodeSorter : IComparer
        {
            public int Compare(object x, object y)
            {
                var tx = x as TreeNode;
                var ty = y as TreeNode;
                // Arguments that are not TreeNode instances compare as equal (0).
                return tx != null && ty != null ? string.Compare(tx.Text, ty.Text, StringComparison.OrdinalIgnoreCase) : 0;
            }
        }
    }
}
