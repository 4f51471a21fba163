/*
 * A tree-view node for one product group. Its constructor builds the subtree from the product
 * configuration data set. Products whose category matches the group's become visible children,
 * products of other categories are kept in OtherProductsIncludedInPackage, and subgroups are built
 * recursively from ProductGroups rows naming this group as parent. RefreshIcon walks the children,
 * refreshing subgroups first. It folds their install, selection and availability flags into this
 * node's fields and turns them into a state image index. Parents read the subgroup flags, and the
 * index is recorded in a static list shared by every group node.
 */
namespace MainProg
{
	#region Using
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Diagnostics;
	using System.Data;
	using System.Drawing;
	using System.Globalization;
	using System.Linq;
	using System.Resources;
	using System.Runtime.Serialization;
	using System.Windows.Forms;
	using MainProg.Properties;
	#endregion
	
	[Serializable]
	[Localizable(false)]
	 public class ProductGroupNode : TreeNode
	{
		/// <summary>
		/// Shared by all group nodes; RefreshIcon adds each index the first time it is assigned and
		/// nothing here removes entries, so it holds the distinct state image indexes ever used.
		/// </summary>
		internal static readonly List<int> StatusGroupIconsInUse = new List<int>();
		
		/// <summary>
		/// ProductNode(s) belonging to other product groups and other categories (DnvsCommon, others).
		/// </summary>
		internal readonly List<ProductNode> OtherProductsIncludedInPackage;

		/// <summary>
		/// Also becomes the node Text, so it is the key both for the ProductGroupPackages filter
		/// and for matching subgroup rows by parent name.
		/// </summary>
		internal readonly string ProductGroupName;

		internal string ProductGroupShortName;

		internal readonly string ProductGroupDescription;

		/// <summary>
		/// Name of an icon in the project resources; the constructor receives an empty string when
		/// the row has no icon.
		/// </summary>
		[CanBeNull]
		private readonly string _productGroupIcon;

		/// <summary>
		/// Returns icon
		/// </summary>
		internal Icon ProductGroupIcon
		{
			get
			{
				// No name means no icon, without touching the resource manager or showing a
				// message.
				if (string.IsNullOrEmpty(_productGroupIcon))
				{
					return null;
				}
				try
				{
					var resourceman = Properties.Resources.ResourceManager;
					// Reads the invariant-culture set, creating it if not loaded and allowing
					// fallback to parent cultures.
					var resourceSet = resourceman.GetResourceSet(CultureInfo.InvariantCulture, true, true);
					// ReSharper disable once PossibleNullReferenceException
					var value = resourceSet.GetObject(_productGroupIcon);
					// A missing resource or one that is not an Icon shows a message box and falls
					// through to return null, and so does every later read of the property.
					if (value is Icon icon)
					{
						return icon;
					}
					MessageBox.Show("Resource " + _productGroupIcon + " does not exist!");
				}
				catch (Exception exx)
				{
					// Any failure in the lookup is reported in a dialog and the getter still
					// returns null rather than throwing.
					MessageBox.Show("Using icon resource \"" + _productGroupIcon + "\" failed!\n" + exx.Message);
				}

				return null;
			}
		}

		internal ProductGroupNode(
			string productGroupName, 
		string productGroupShortName,
		string productGroupDescription,
		Utils.EnumProductCategory prodCat,
			string groupIconFile,
			bool showAllApplicationsGroup
		)
		{
			// Must exist before GetNodeChilds, which fills it.
			OtherProductsIncludedInPackage = new List<ProductNode>();

			ProductGroupDescription = productGroupDescription;
			ProductGroupShortName = productGroupShortName;
			ProdCategory = prodCat;

			ProductGroupName = productGroupName;
			_productGroupIcon = groupIconFile;
			ShowAllApplicationsGroup = showAllApplicationsGroup;

			// Text has to be set before GetNodeChilds because its package query filters on Text.
			Text = ProductGroupName;
			ForeColor = Color.Black;
			BackColor = Color.LightBlue;
			
			// Children come first: RefreshIcon computes its flags from Nodes, so it would see an
			// empty node otherwise.
			GetNodeChilds();
			RefreshIcon();
		}

		/// <summary>
		/// Adds all ProductNodes for a ProductGroup, but shows only ProductNodes in this group if ProductNodeVisibleForThisOs.
		/// Excludes productnodes for different platforms and categories (DnvsCommon, others).
		/// </summary>
		private void GetNodeChilds()
		{
			// Single quotes are doubled to escape them in the DataTable filter expression, e.g.
			// group A'B becomes ProductGroup='A''B'; a null Text filters on the empty string.
			var productGroupPackagesRows = Program.AppConfig.ProdDataFile.ProductConfigDs.ProductGroupPackages.Select("ProductGroup='" + (Text ?? "").Replace("'", "''") + "'");
			foreach (var dataRow in productGroupPackagesRows)
			{

				var productGroupPackagesRow = (InstallPackagesDataSet.ProductGroupPackagesRow) dataRow;
				// Package rows with no matching InstallPackages row are skipped silently.
				var installPackagesRow = Program.AppConfig.ProdDataFile.ProductConfigDs.InstallPackages.FindByProductName(productGroupPackagesRow.ProductName);
				if (installPackagesRow != null)
				{
					// The product must also appear in MelvenixInstPkgs, and its index there is
					// passed to the ProductNode.
					var prodindex = Program.AppConfig.MelvenixInstPkgs.FindIndex(o => o.productName.Equals(productGroupPackagesRow.ProductName));
					if (prodindex >= 0)
					{
						// The node is created before the OS check and simply dropped if not
						// visible on this OS.
						var productNode = new ProductNode(prodindex, (productGroupPackagesRow).CoreProductInGroup);
						if (productNode.ProductNodeVisibleForThisOs)
						{

							// Parsing ignores case; if it fails, dbProductCategory keeps the
							// enum's zero value and is compared as such.
							Enum.TryParse<Utils.EnumProductCategory>((installPackagesRow).DbProductCategory, true, out var dbProductCategory);
							// Only same-category products show in the tree; the rest stay hidden
							// but are still switched on by SetProductGroupNodeState.
							if (ProdCategory == dbProductCategory)
							{
								Nodes.Add(productNode); // Visible in treeview
							}
							else
							{
								OtherProductsIncludedInPackage.Add(productNode);
							}
						}
					}
				}
			}

			// Get all subgroups and add those that has this group as parent
			foreach (var productRow in Program.AppConfig.ProdDataFile.ProductConfigDs.ProductGroups)
			{
				// Rows with no parent, or whose parent differs from this group name by ordinal
				// comparison, are not subgroups of this node.
				if (productRow.IsGroupIsMemberOfProductGroupNull() || !ProductGroupName.Equals(productRow.GroupIsMemberOfProductGroup))
				{
					continue;
				}
				// Each subgroup constructor runs its own GetNodeChilds and RefreshIcon, so the
				// whole subtree is built here. A null category defaults to DnvsApp and a null icon
				// to an empty string.
				var productGroupNode = new ProductGroupNode(productRow.ProductGroup, productRow.ProductGroupNameShort,
					productRow.ProductGroupDescription, 
					productRow.IsDbProductGroupCategoryNull() 
						? Utils.EnumProductCategory.DnvsApp 
						: Utils.GetprodCategory(productRow.DbProductGroupCategory),
					(productRow.IsgroupIconFileNull() ? "" : productRow.groupIconFile), productRow.ShowAllApplicationsGroup);
				Nodes.Add(productGroupNode);
			}

		}

		/// <summary>
		/// Updates StateImageIndex 
		/// </summary>
		public void RefreshIcon()
		{
			// The enum value is used directly as the image-list index.
			StateImageIndex = (int) GetGroupIconIndex();
			if (!StatusGroupIconsInUse.Contains(StateImageIndex))
			{
				StatusGroupIconsInUse.Add(StateImageIndex);
			}
		}

		/// <summary>
		/// Selecting the group also selects every hidden other-category product; deselecting only
		/// records the flag and leaves those products as they are.
		/// </summary>
		public void SetProductGroupNodeState(bool newState)
		{
			if (newState)
			{
				foreach (var productNode in OtherProductsIncludedInPackage)
				{
					productNode.info.SetNewState(true, true);
				}
			}
			_checked = newState;
		}

		#region To check which utvidelser are compatible

		/// <summary>
		/// All apps in a product group
		/// </summary>
		internal class ProductGroupSelections
		{
			internal string GroupName;
			
			internal readonly List<string> ExistingOrAvailableApplications = new List<string>();

			/// <summary>
			/// True only when both lists are non-empty and every app of otherGroup is in this list,
			/// e.g. {A,B,C} against {A,C} is true, against {A,D} false, against {} false.
			/// </summary>
			internal bool ContainsApps(ProductGroupSelections otherGroup)
			{
				if (ExistingOrAvailableApplications.Count == 0)
				{
					return false;
				}

				if (otherGroup.ExistingOrAvailableApplications.Count == 0)
				{
					return false;
				}
				return otherGroup.ExistingOrAvailableApplications.All(grpName => ExistingOrAvailableApplications.Contains(grpName));
			}
		}

		/// <summary>
		/// all apps in a product group - without products that are not available
		/// </summary>
		internal ProductGroupSelections GetAvailableGroupSelections()
		{
			// Looks only at direct ProductNode children, not subgroups, and collects the TreeNode
			// Name of DnvsApp products that are installed or can be installed.
			var nbs = new ProductGroupSelections();
			nbs.GroupName = ProductGroupName;
			foreach (var node in Nodes)
			{
				if (node is ProductNode productNode)
				{
					if (productNode.info.ProductCanBeInstalled() || productNode.info.OneVersionIsInstalled3264)
					{
						if (productNode.Info.ProdCategory == Utils.EnumProductCategory.DnvsApp)
						{
							nbs.ExistingOrAvailableApplications.Add(productNode.Name);
						}
					}
				}
			}
			return nbs;
		}
		#endregion

		#region Logic and setting of icons on nodes

		/// <summary>
		/// Each call resets every flag: the all-flags start true and the any-flags false, then each
		/// child can only clear or set them. With no children the result is CheckedBlue, since
		/// all-installed and all-available stay true and nothing is selected.
		/// </summary>
		private NodeiconIndex GetGroupIconIndex()
		{
			_bAllProductsInstalledOrSelected = true;
			_bAnyProductsDisabled = false;
			_bAnyProductsInstalledOrSelected = false;
			_bAnyProductsInstalledOrSelectedExceptDnvsCommon = false;
			_bAnyProductIsSelectedForInstall = false;
			_bAnyProductsMinorUpgrades = false;
			_bAllProductsInstalled = true;
			_bEnableToChangeStateForAnyProduct = false;
			BCoreProductExistsOrIsInstalled = false;
			BAllProductsInGroupIsAvailable = true;
			_bAllProductsInGroupIsAvailableOrIsInstalled = true;
			_bOneSubGroupHaveAllProductsAvailable = false;
			_bAnySubGroupsExists = false;

			foreach (var node in Nodes)
			{
				if (node is ProductNode productNode)
				{
					// Disabled means available neither in the setup folder nor on the 32/64-bit
					// platform.
					if (!productNode.info.ProductIsAvailableInSetupFolder && !productNode.info.ProductIsAvailableIn32Or64Platform)
						_bAnyProductsDisabled = true;
					if (productNode.info.Checked && productNode.info.ProductCanBeInstalled())
						_bAnyProductIsSelectedForInstall = true;
					if (productNode.info.ProductMinorUpgrade && productNode.info.ProductIsSelected3264)
						_bAnyProductsMinorUpgrades = true;

					if (productNode.info.OneVersionIsInstalled3264 || productNode.info.ProductIsSelected3264)
						_bAnyProductsInstalledOrSelected = true;

					if (productNode.info.OneVersionIsInstalled3264 || productNode.info.ProductIsSelected3264)
						if (productNode.Info.ProdCategory == Utils.EnumProductCategory.DnvsApp)
							_bAnyProductsInstalledOrSelectedExceptDnvsCommon = true;

					if (productNode.info.OneVersionIsInstalled3264 || productNode.info.ProductIsSelected3264 || productNode.info.ProductCanBeInstalled() ||productNode.info.ProductUsesExcel32InteropAndExcelDoesNotExist)
						if (productNode.BCoreProductInGroup)
							BCoreProductExistsOrIsInstalled = true;

					// The && pairs bind tighter than ||, so the flag clears when the product is
					// neither installed nor selected, or when it is installed but not the setup
					// version, unselected and ThisIsANewerVersion3264 holds.
					if (!productNode.info.OneVersionIsInstalled3264 && !productNode.info.ProductIsSelected3264 ||
						!productNode.info.SetupVersionInstalled && productNode.info.OneVersionIsInstalled3264 && !productNode.info.ProductIsSelected3264 && productNode.info.ThisIsANewerVersion3264)
						_bAllProductsInstalledOrSelected = false;

					// A newer version installed on this or the other platform still counts as
					// installed here.
					if (!productNode.info.OneVersionIsInstalled3264 && !productNode.info.ANewerVersionIsInstalled && !productNode.info.ANewerVersionIsInstalledOtherPlatform || 
					    !productNode.info.SetupVersionInstalled && productNode.info.OneVersionIsInstalled3264 && productNode.info.ThisIsANewerVersion3264)
						_bAllProductsInstalled = false;

					if (productNode.info.ProductCanBeInstalled())
						_bEnableToChangeStateForAnyProduct = true;

					// Unavailability clears the availability flag, but clears the
					// available-or-installed flag only when no version is installed.
					if (!productNode.info.ProductIsAvailableIn32Or64Platform)
					{
						BAllProductsInGroupIsAvailable = false;
						if (!productNode.info.OneVersionIsInstalled3264)
						{
							_bAllProductsInGroupIsAvailableOrIsInstalled = false;
						}
					}
				}
				var productGroupNode = node as ProductGroupNode;

				if (productGroupNode != null)
				{
					// The subgroup refreshes first because its flags are only valid after its own
					// GetGroupIconIndex has run.
					_bAnySubGroupsExists = true;
					// Recursivly get the icon index for all subnodes
					productGroupNode.RefreshIcon();

					// All-flags are ANDed and any-flags ORed across subgroups; the
					// ExceptDnvsCommon, minor-upgrade and change-state flags are not taken from
					// subgroups.
					if (!productGroupNode._bAllProductsInstalled)
						_bAllProductsInstalled = false;

					if (!productGroupNode._bAllProductsInstalledOrSelected)
						_bAllProductsInstalledOrSelected = false;
					
					if (productGroupNode._bAnyProductIsSelectedForInstall)
						_bAnyProductIsSelectedForInstall = true;

					if (productGroupNode._bAnyProductsDisabled)
						_bAnyProductsDisabled = true;
					
					if (productGroupNode._bAnyProductsInstalledOrSelected)
						_bAnyProductsInstalledOrSelected = true;
					
					if (productGroupNode.BCoreProductExistsOrIsInstalled)
						BCoreProductExistsOrIsInstalled = true;

					// Availability does not combine the same way: one fully available subgroup is
					// enough.
					if (productGroupNode.BAllProductsInGroupIsAvailable)
						_bOneSubGroupHaveAllProductsAvailable = true;
				}


			}
			// E.g. two subgroups, one fully available and one not, leave the parent's flag as its
			// own products set it; if neither is fully available it becomes false.
			if (_bAnySubGroupsExists && !_bOneSubGroupHaveAllProductsAvailable)
			{
				BAllProductsInGroupIsAvailable = false;
			}
			// Only groups with children and no subgroups, all available and not Redist, set the
			// application-wide flag; it is only ever set to true here.
			if (Nodes.Count > 0 && !_bAnySubGroupsExists && BAllProductsInGroupIsAvailable && ProdCategory != Utils.EnumProductCategory.Redist)
			{
				Program.AppConfig.AnyCompletePackagesIsAvailable =
					true; // This info is used to set setup.ini to indicate if there are any packages to install on this platform
			}

			NodeiconIndex gIcon;


			// Branches are tried in priority order, e.g. all installed and available with one
			// product checked for install gives CheckedBlack, with none checked CheckedBlue.
			if (_bAllProductsInstalled)
			{
				gIcon = BAllProductsInGroupIsAvailable ? (_bAnyProductIsSelectedForInstall ? NodeiconIndex.CheckedBlack : NodeiconIndex.CheckedBlue) : NodeiconIndex.CheckedBluePartly;
			}
			else if (_bAllProductsInstalledOrSelected)
			{
				gIcon = _bAnyProductsDisabled ? NodeiconIndex.CheckedBlueViolet : NodeiconIndex.CheckedBlue;
			}
			else if (_bAnyProductsInstalledOrSelected)
			{
					gIcon = _bAnyProductIsSelectedForInstall ? NodeiconIndex.CheckPartly : NodeiconIndex.UncheckPartly;
			}
			else if (_bAnyProductsInstalledOrSelected)
			{
				gIcon = _checked ? NodeiconIndex.CheckedBlue : NodeiconIndex.Unchecked;
			}
			else
			{
				gIcon = NodeiconIndex.Unchecked;
			}

			// A disabled product swaps the chosen icon for its red variant, e.g. CheckPartly
			// becomes CheckPartlyRed.
			if (_bAnyProductsDisabled)
			{
				switch (gIcon)
				{
					case NodeiconIndex.CheckedBlack:
						return NodeiconIndex.CheckedRed;
					case NodeiconIndex.CheckedBlue:
					case NodeiconIndex.CheckedBlueViolet:
						return NodeiconIndex.CheckedBlueRed;
					case NodeiconIndex.CheckedBluePartly:
						return NodeiconIndex.CheckedBluePartlyRed;
					case NodeiconIndex.CheckPartly:
						return NodeiconIndex.CheckPartlyRed;
					case NodeiconIndex.Unchecked:
						return NodeiconIndex.UncheckedRed;
					case NodeiconIndex.UncheckPartly:
						return NodeiconIndex.UncheckPartlyRed;
					case NodeiconIndex.CheckedRed:
						return NodeiconIndex.CheckedRed;
					default:
						return NodeiconIndex.Disabled;
				}
			}
			return gIcon;
		}

		#endregion

		/// <summary>
		/// Starts true; SetProductGroupNodeState overwrites it.
		/// </summary>
		internal bool _checked = true;


		// ReSharper disable once UnusedParameter.Local
		protected ProductGroupNode(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{ }

		/// <summary>
		/// Prints the flags left by the last GetGroupIconIndex call; Debug.Print only runs in DEBUG
		/// builds.
		/// </summary>
		internal void Showgroupflags()
		{
			Debug.Print("_bAllProductsInstalledOrSelected " + _bAllProductsInstalledOrSelected);
			Debug.Print("_bAnyProductsDisabled " + _bAnyProductsDisabled);
			Debug.Print("_bAnyProductsInstalledOrSelected " + _bAnyProductsInstalledOrSelected);
			Debug.Print("_bAnyProductsInstalledOrSelectedExceptDnvsCommon " + _bAnyProductsInstalledOrSelectedExceptDnvsCommon);
			Debug.Print("_bAnyProductIsSelectedForInstall " + _bAnyProductIsSelectedForInstall);
			Debug.Print("_bAnyProductsMinorUpgrades " + _bAnyProductsMinorUpgrades);
			Debug.Print("_bAllProductsInstalled " + _bAllProductsInstalled);
			Debug.Print("_bEnableToChangeStateForAnyProduct " + _bEnableToChangeStateForAnyProduct);
			Debug.Print("BCoreProductExistsOrIsInstalled " + BCoreProductExistsOrIsInstalled);
			Debug.Print("BAllProductsInGroupIsAvailable " + BAllProductsInGroupIsAvailable);
			Debug.Print("_bAllProductsInGroupIsAvailableOrIsInstalled " + _bAllProductsInGroupIsAvailableOrIsInstalled);
			Debug.Print("_bOneSubGroupHaveAllProductsAvailable " + _bOneSubGroupHaveAllProductsAvailable);
			Debug.Print("_bAnySubGroupsExists " + _bAnySubGroupsExists);
		}

		/// <summary>
		/// The following flags are working state rewritten by every GetGroupIconIndex call and read
		/// by the parent group.
		/// </summary>
		private bool _bAnyProductsInstalledOrSelected;

		private bool _bAnyProductIsSelectedForInstall;

		private bool _bAnyProductsInstalledOrSelectedExceptDnvsCommon;

		private bool _bAnyProductsDisabled;

		private bool _bAnyProductsMinorUpgrades;

		private bool _bAllProductsInstalledOrSelected;

		private bool _bAllProductsInstalled;

		/// <summary>
		/// Set when a core product of this group or any subgroup is installed, selected,
		/// installable or uses Excel 32-bit interop while Excel is missing.
		/// </summary>
		internal bool BCoreProductExistsOrIsInstalled;

		private bool _bEnableToChangeStateForAnyProduct;

		/// <summary>
		/// Decides which products become visible children and which go to
		/// OtherProductsIncludedInPackage.
		/// </summary>
		internal readonly Utils.EnumProductCategory ProdCategory;

		internal bool BAllProductsInGroupIsAvailable;

		bool _bAllProductsInGroupIsAvailableOrIsInstalled;

		bool _bOneSubGroupHaveAllProductsAvailable;

		bool _bAnySubGroupsExists;

		internal readonly bool ShowAllApplicationsGroup;

	}
}
