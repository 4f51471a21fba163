/*
 * Holds the selection and version state behind one package's tree node, and derives from it
 * whether the node is checked, whether it may be installed and which icon it shows. Outside code
 * fills the flags. InitializeNodeProp resets most of them, and SetNewState turns a requested check
 * state into Checked according to them. Several properties look up this product, or its
 * other-platform twin, in Program.AppConfig's package list, so their answers depend on that shared
 * list and on the twin's own NodeProp. CheckedForInstallation and GetProductIconIndex test the
 * flags in the same priority: setup version installed, then newer version installed, then
 * Disabled, then Checked.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using MainProg;

namespace MainProg {
	[Serializable()]
	public class NodePropProduct
    {
        /// <summary>
        /// Name used to find this product in the shared package list; only InitializeNodeProp sets
        /// it.
        /// </summary>
        private string _productName;
		
		/// <summary>
		/// Selection state that SetNewState writes and that CheckedForInstallation and
		/// GetProductIconIndex read; StartToDoJobs clears it for every product.
		/// </summary>
		internal bool Checked;
		internal bool ProductMinorUpgrade;
		internal bool ProductMinorUpgradeHigherRevision;
		internal bool ProductMinorUpgradeSameRevision;
		internal int ProductMinorUpgradeHigerRevisionCompareValue;
		internal bool ThisIsAMajorUpdate;
		internal bool ThisMajorMinorBuildVersionIsInstalled;
		internal bool ANewerVersionIsInstalled;
		internal bool ANewerVersionIsInstalledOtherPlatform;
		internal bool SetupVersionInstalled;
		internal bool Disabled;
        /// <summary>
        /// Stored default that defaultInheritCheck honours only while ProductCanBeInstalled is
        /// true.
        /// </summary>
        internal bool _defaultInheritCheck;

        /// <summary>
        /// Excluded from serialization and readonly, so the constructor is the only place it is
        /// set.
        /// </summary>
        [NonSerialized]
        internal readonly InstallPackages Product;

        /// <summary>
        /// Gives the check state used when inheriting a selection. A stored default wins if the
        /// product is installable. Otherwise only a product marked _32bitsExistIn64bits can default
        /// to checked, and only when its twin has no setup version installed yet cannot be
        /// installed. Example: the twin is Disabled with SetupVersionInstalled false, so its
        /// ProductCanBeInstalled gives false and this returns true.
        /// </summary>
        internal bool defaultInheritCheck
        {
            get
            {
                if (_defaultInheritCheck && this.ProductCanBeInstalled())
                { 
                    return true;
                }

                if (Product.Product64BitsProp != InstallPackages.prod64bitsProp._32bitsExistIn64bits)
                {
                    return false;
                }

                InstallPackages prod = Program.AppConfig.MelvenixInstPkgs.Find(o => o.productName == Product.ProductNamePlatformTwin);
                if (prod != null)
                {
                    if (prod.NodeProp.SetupVersionInstalled == false && prod.NodeProp.ProductCanBeInstalled() == false)
                    { 
                        return true; 
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True only when the product has exactly one new package, that package uses the 32-bit
        /// Excel interop, and Utils reports the interop missing; a product absent from the list
        /// gives false.
        /// </summary>
        internal bool ProductUsesExcel32InteropAndExcelDoesNotExist
        {
            get
            {
                InstallPackages prod = Program.AppConfig.MelvenixInstPkgs.Find(o => o.productName == _productName);
                if (prod == null)
                {
                    return false;
                }
                return ((prod.InstnewPackage.Count == 1 && prod.InstnewPackage[0].Using32BitsExcelInterop && !Utils.Exists32BitsExcelInterop));
            }
        }

        /// <summary>
        /// Counts the product as installed when its list entry has any installed package or a set
        /// install-file condition; absent from the list gives false.
        /// </summary>
        internal bool OneVersionIsInstalled
        {
            get
            {
                InstallPackages prod = Program.AppConfig.MelvenixInstPkgs.Find(o => o.productName == _productName);
                if (prod == null)
                {
                    return false;
                }
                if (prod.InstalledPackages.Count > 0 || prod.InstallFileConditionState)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// True when the list entry has at least one new package to install.
        /// </summary>
        internal bool ProductIsAvailableInSetupFolder
        {
            get
            {
                InstallPackages prod = Program.AppConfig.MelvenixInstPkgs.Find(o => o.productName == _productName);
                if (prod == null)
                {
                    return false;
                }
                if (prod.InstnewPackage.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Checks this product's own new packages first; only on a 64-bit operating system are the
        /// twin's new packages also accepted.
        /// </summary>
        internal bool ProductIsAvailableIn32Or64Platform
        {
            get
            {
                if (Product.InstnewPackage.Count > 0)
                {
                    return true;
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    InstallPackages prod = Program.AppConfig.MelvenixInstPkgs.Find(o => o.productName == Product.ProductNamePlatformTwin);
                    if (prod != null)
                    {
                        if (prod.InstnewPackage.Count > 0)
                        { 
                            return true; 
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Installed on either platform: this product's installed packages or setup-version flag,
        /// otherwise the twin's installed packages only. An empty twin name skips the lookup.
        /// </summary>
        internal bool OneVersionIsInstalled3264
        {
            get
            {
                if ((Product.InstalledPackages.Count > 0) || (Product.NodeProp.SetupVersionInstalled))
                {
                    return true;
                }

                if (Product.ProductNamePlatformTwin.Length > 0)
                {
                    InstallPackages prod = Program.AppConfig.MelvenixInstPkgs.Find(o => o.productName == Product.ProductNamePlatformTwin);
                    if (prod != null)
                    {
                        if (prod.InstalledPackages.Count > 0)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Selected on either platform: Checked on Product's NodeProp, else on the twin's.
        /// </summary>
        internal bool ProductIsSelected3264
        {
            get
            {
                if (Product.NodeProp.Checked)
                { 
                    return true;
                }

                if (Product.ProductNamePlatformTwin.Length > 0)
                {
                    InstallPackages prod = Program.AppConfig.MelvenixInstPkgs.Find(o => o.productName == Product.ProductNamePlatformTwin);
                    if (prod != null)
                    {
                        if (prod.NodeProp.Checked)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// For this product a major update counts as newer, and so does a minor upgrade with a
        /// higher or same revision; for the twin only a major update counts.
        /// </summary>
        internal bool ThisIsANewerVersion3264
        {
            get
            {
                if (Product.NodeProp.ThisIsAMajorUpdate)
                { 
                    return true;
                }
                 
                if (Product.NodeProp.ProductMinorUpgrade)
                {
                    if (Product.NodeProp.ProductMinorUpgradeHigherRevision || Product.NodeProp.ProductMinorUpgradeSameRevision)
                    { 
                        return true;
                    }
                }

                if (Product.ProductNamePlatformTwin.Length > 0)
                {
                    InstallPackages prod = Program.AppConfig.MelvenixInstPkgs.Find(o => o.productName == Product.ProductNamePlatformTwin);
                    if (prod != null && prod.NodeProp.ThisIsAMajorUpdate)
                    { 
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// Binds the package, then resets the state keyed by the package's name.
        /// </summary>
        internal NodePropProduct(InstallPackages product)
        {
            Product = product;              
            this.InitializeNodeProp(product.productName);          
        }

		/// <summary>
		/// Clears the selection and version flags and rebinds the name.
		/// ProductMinorUpgradeHigerRevisionCompareValue, ThisMajorMinorBuildVersionIsInstalled and
		/// _defaultInheritCheck keep their values.
		/// </summary>
		internal void InitializeNodeProp(string nodeProductName) 
		{
            _productName = nodeProductName;
			Checked =  false;
			ProductMinorUpgrade = false;
			ThisIsAMajorUpdate = false;
			ANewerVersionIsInstalled = false;
            ANewerVersionIsInstalledOtherPlatform = false;
			ProductMinorUpgradeSameRevision = false;
			ProductMinorUpgradeHigherRevision = false;
			SetupVersionInstalled = false;
            Disabled = false;
		}

        /// <summary>
        /// Unchecking clears Checked only when the product is installable, and a check request does
        /// nothing unless it is installable. Without the inherit rule, a check request sets Checked
        /// directly. In every other case Checked stays as it was.
        /// </summary>
        internal void SetNewState(bool newNodeState, bool bUseInheritCheck)
        {
            if (newNodeState)
            {
                if (this.ProductCanBeInstalled())
                {
                    if (bUseInheritCheck)
                    {
                        // With the inherit rule, an installed newer version forces the node
                        // unchecked before any other rule applies.
                        if (this.ANewerVersionIsInstalled)
                        {
                            this.Checked = false;
                            return;
                        }

                        // A product that is not installed, or is installed with a major update
                        // pending, takes defaultInheritCheck.
                        if (this.OneVersionIsInstalled == false || (this.OneVersionIsInstalled && this.ThisIsAMajorUpdate))
                        {
                            this.Checked = this.defaultInheritCheck;
                        }

                        // Runs after the previous step and overrides it. Example: installed with
                        // both ThisIsAMajorUpdate and ProductMinorUpgrade set, Checked first
                        // becomes defaultInheritCheck and then true.
                        if ((this.OneVersionIsInstalled) && (this.ProductMinorUpgrade || this.ProductMinorUpgradeSameRevision || this.ProductMinorUpgradeHigherRevision))
                        {
                            this.Checked = true;
                            return;
                        }
                    }
                    else
                    {
                        this.Checked = true;
                        return;
                    }
                }
            }
            else if (this.ProductCanBeInstalled())
                this.Checked = false;
        }

		/// <summary>
		/// When a newer version is installed, Checked is returned before Disabled is tested, so a
		/// disabled node in that state can still report true.
		/// </summary>
		internal bool CheckedForInstallation()
		{
			if (SetupVersionInstalled)
			{
				return false;
			}
            if ((ANewerVersionIsInstalled))
            {
                if (this.Checked)
                    return true;
                else
                    return false;
            }
			if (Disabled)
			{
				return false;
			}
            if (this.Checked)
            {
                return true;
            }
			return false;
		}

        /// <summary>
        /// Picks the node icon in a fixed priority; each earlier test hides all later ones.
        /// </summary>
        internal NodeiconIndex GetProductIconIndex()
        {
            if (SetupVersionInstalled)          //only if the same version of installer version is installed
                return NodeiconIndex.CheckedBlue;

            if (ANewerVersionIsInstalled)    //always checked
            {
                if (this.Checked)
                {
                    return NodeiconIndex.CheckedBlack;
                }
                else
                {
                    return NodeiconIndex.CheckedBlueViolet;
                }
            }

            // For disabled nodes: a set install-file condition gives partly red, no installed
            // version gives unchecked red, an install on either platform gives partly red, and
            // anything else gives the plain disabled icon.
            if (Disabled)
            {
                if (Product.InstallFileConditionState)
                {
                    return NodeiconIndex.CheckedBluePartlyRed;
                }

                if (OneVersionIsInstalled == false)   //if product is not indentified, disable node and highlight node in red for attention
                {
                    return NodeiconIndex.UncheckedRed;
                }

                if (OneVersionIsInstalled3264)
                {
                    return NodeiconIndex.CheckedBluePartlyRed;
                }

                return NodeiconIndex.Disabled;
            }

            if (this.Checked)
            {
                return NodeiconIndex.CheckedBlack;
            }

            if (ThisIsAMajorUpdate)
            {
                return NodeiconIndex.CheckPartly;
            }

            // A same-revision minor upgrade without the higher-revision flag gets the same
            // partly-blue icon as any installed version below.
            if ((ProductMinorUpgradeSameRevision) && (ProductMinorUpgradeHigherRevision == false))
            {
                return NodeiconIndex.CheckedBluePartly;
            }

            if (OneVersionIsInstalled)
                return NodeiconIndex.CheckedBluePartly;

            return NodeiconIndex.Unchecked;
        }

        /// <summary>
        /// Installable unless the setup version is already installed or the node is disabled;
        /// SetNewState and defaultInheritCheck use this as their gate.
        /// </summary>
        internal bool ProductCanBeInstalled()
        {
            if (SetupVersionInstalled || Disabled)
                return false;
            return true;
        }
    }
}
