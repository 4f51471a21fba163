/*
 * Keeps a list of products picked in advance, matched by name ignoring case after both names pass
 * through InstallPackage.GetProductNameExMelvenixSoftware. Adding a product looks up its
 * definition in Program.AppConfig.MelvenixInstPkgs. Problems are appended to error or warning
 * text, each starting with a newline, rather than thrown. GetErrors and GetWarnings return that
 * text.
 */
using System;
using System.ComponentModel;


namespace MainProg
{

    [Localizable(false)]
    class PreselectProductClass : IEquatable<PreselectProductClass>
    {
        private bool bn;
        /// <summary>
        /// This stays true when the one-argument constructor is used.
        /// </summary>
        internal readonly bool UseDefaultInheritCheck = true;

        internal PreselectProductClass(string productName, bool useDefaultInheritCheck)
        {
            this.UseDefaultInheritCheck = useDefaultInheritCheck;
            this.ProductName = productName;
        }

        internal PreselectProductClass(string productName)
        {
            this.ProductName = productName;
        }

        internal string ProductName { get; set; }

        internal bool ProductNameEquals(string otherProductName)
        {
            // Names are compared ordinally and ignoring case after conversion.
            return String.Compare(InstallPackage.GetProductNameExMelvenixSoftware(ProductName),
                                  InstallPackage.GetProductNameExMelvenixSoftware(otherProductName),
                                  StringComparison.OrdinalIgnoreCase) == 0;
        }

        /// <summary>
        /// Outside code can only set this flag, because its getter is private.
        /// </summary>
        internal bool Selected { [Properties.UsedImplicitly] private get { return this.bn; } set { this.bn = value; } }

        public bool Equals(PreselectProductClass other)
        {
            // Equality by name lets List.Contains and the duplicate checks below find an entry by
            // name alone. The result is false when this entry's ProductName is null or empty.
            return !String.IsNullOrEmpty(ProductName) && this.ProductNameEquals(other.ProductName);
        }
    }


    [Localizable(false)]
    class PreselectProductsClass
    {
        private string _otherErrors;
        private string _otherWarnings;
        private readonly System.Collections.Generic.List<PreselectProductClass> _preselectedProducts;

        internal PreselectProductsClass()
        {
            this._preselectedProducts = new System.Collections.Generic.List<PreselectProductClass>();
            this._otherErrors = "";
            this._otherWarnings = "";
        }

        internal bool Contains(string productName)
        {
            // Contains builds a probe entry from the name, so the check relies on Equals.
            return (_preselectedProducts != null) && _preselectedProducts.Contains(new PreselectProductClass(productName));
        }


        internal bool UseDefaultInheritCheck(string productName)
        {
            // Products not in the list report true, the same as the default.
            if (!Contains(productName))
                return true;
            var ad = _preselectedProducts.Find(o => o.ProductNameEquals(productName));
            return ad.UseDefaultInheritCheck;
        }


        /// <summary>
        /// Returns false only when the product is known but has no installed package. An unknown
        /// product records an error yet returns true, as does a duplicate. On success, the stored
        /// name is replaced by the definition's productName.
        /// </summary>
        [Localizable(false)]
        internal bool AddProductUninstall(PreselectProductClass newProduct)
        {
            if (!_preselectedProducts.Contains(newProduct))
            {
                var productDef = Program.AppConfig.MelvenixInstPkgs.Find(o => o.productNameIs(newProduct.ProductName));
                if (productDef == null) 
                { 
                    _otherErrors = _otherErrors + "\nProduct does not exist: " + newProduct.ProductName; 
                }
                else
                {
                    if (productDef.InstalledPackages.Count == 0)
                    { 
                        _otherErrors = _otherErrors + "\n No version of \"" + newProduct.ProductName + "\" is installed";
                        return false;
                    }
                    newProduct.Selected = true;
                    newProduct.ProductName = productDef.productName;
                    _preselectedProducts.Add(newProduct);
                }
            }
            return true;
        }


        /// <summary>
        /// Checks run in order: a duplicate is ignored, an unknown product adds an error, and a
        /// product absent from the setup folder adds a warning. A product that cannot be installed
        /// is skipped without any message.
        /// </summary>
        internal void AddProduct(PreselectProductClass newProduct)
        {
            if (_preselectedProducts.Contains(newProduct))
                return;
            var productDef = Program.AppConfig.MelvenixInstPkgs.Find(o => o.productNameIs(newProduct.ProductName));
            if (productDef == null)
            {
                _otherErrors = _otherErrors + "\nProduct does not exist: " + newProduct.ProductName;
                return;
            }
            if (productDef.InstnewPackage.Count == 0)
            {
                _otherWarnings = _otherWarnings + "\n product does not exist in setup folder: " + newProduct.ProductName;
                return;
            }
            if (productDef.NodeProp.ProductCanBeInstalled())
            {
                newProduct.Selected = true;
                _preselectedProducts.Add(newProduct);
            }
        }

        internal string GetErrors()
        {
            return _otherErrors;
        }

        internal string GetWarnings()
        {
            return _otherWarnings;
        }
    }
}
