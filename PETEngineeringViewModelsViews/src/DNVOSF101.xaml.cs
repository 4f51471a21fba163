/*
 * Code-behind for a WPF input form that sets up its choice lists, shows per-field help text and
 * offers shortcuts to reports, a reference PDF and a buckle arrestor dialog. Focus handlers share
 * one info box: on GotFocus, `txtInfo` shows green help text fetched with `FormName` and the
 * control's name as keys, and on LostFocus it goes back to empty and white. The SMYS and SMTS
 * boxes map a typed value to a material grade index, so they depend on the item order built in
 * `InitializeComboBoxs`. Diameter, thickness and ID/OD changes refresh a D/t label. Choosing a
 * report raises `ExecuteMethod` first, then opens one or more `ReportViewer` windows.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using PET.EngineeringModels.Common;
using PET.EngineeringViewModels.ViewModels;
using PET.OtherForms;

namespace PET.EngineeringViewModels.Views
{
    /// <summary>
    /// DNVOSF101
    /// </summary>
    public partial class Dnvosf101
    {
        /// <summary>
        /// Raised through `OnExecuteMethod` on every selection change of `cboReports`, including
        /// the reset to the placeholder entry, and before any report window is created.
        /// </summary>
        public event EventHandler ExecuteMethod;
        /// <summary>
        /// First key passed to `CommonFunctions.GetHelpText`; the second key is the control's name
        /// as a literal string, so renaming a control means updating its help key by hand.
        /// </summary>
        private const string FormName = "frm_DNVOSF101";

        #region Public Functions

        public Dnvosf101()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("en-US");

            //Required to initialize variables
            InitializeComponent();
            // Must come after `InitializeComponent`, which creates the combo boxes this method
            // fills; before that call the control fields are still null.
            InitializeComboBoxs();
        }

        #endregion

        #region Private Functions

        /// <summary>
        /// Fills each list in code and sets its default pick. Each list is cleared first so it
        /// holds only these entries. The grade list order is relied on by index in the SMYS and
        /// SMTS handlers, and the report list order by index in `cboReports_SelectionChanged`.
        /// </summary>
        private void InitializeComboBoxs()
        {
            // Only the first entry is selected here; the items of `cboSection` are not replaced.
            cboSection.SelectedIndex = 0;

            cboIDOD.Items.Clear();
            cboIDOD.Items.Add("ID");
            cboIDOD.Items.Add("OD");
            // Defaults to "OD", so `UpdatelblDtRatio` uses the diameter as entered unless the user
            // switches to "ID".
            cboIDOD.SelectedIndex = 1;

            cboTolPercentmm.Items.Clear();
            cboTolPercentmm.Items.Add("[%]");
            cboTolPercentmm.Items.Add("[mm]");
            cboTolPercentmm.SelectedIndex = 0;

            cboSupplU.Items.Clear();
            cboSupplU.Items.Add("No");
            cboSupplU.Items.Add("Yes");
            cboSupplU.SelectedIndex = 0;

            cboMaterialGrade.Items.Clear();
            cboMaterialGrade.Items.Add("DNV245");
            cboMaterialGrade.Items.Add("DNV290");
            cboMaterialGrade.Items.Add("DNV360");
            cboMaterialGrade.Items.Add("DNV415");
            cboMaterialGrade.Items.Add("DNV450");
            cboMaterialGrade.Items.Add("DNV485");
            cboMaterialGrade.Items.Add("DNV555");
            cboMaterialGrade.Items.Add("X42");
            cboMaterialGrade.Items.Add("X46");
            cboMaterialGrade.Items.Add("X52");
            cboMaterialGrade.Items.Add("X56");
            cboMaterialGrade.Items.Add("X60");
            cboMaterialGrade.Items.Add("X65");
            cboMaterialGrade.Items.Add("X70");
            cboMaterialGrade.Items.Add("X80");
            cboMaterialGrade.Items.Add("22Cr");
            cboMaterialGrade.Items.Add("25Cr");
            // The "-" entry must stay last: the SMYS and SMTS handlers select `Items.Count - 1`
            // for any value that matches no grade.
            cboMaterialGrade.Items.Add("-");
            // Index 4 is "DNV450", the default grade.
            cboMaterialGrade.SelectedIndex = 4;

            cboReports.Items.Clear();
            // Entry 0 is a placeholder; `cboReports_SelectionChanged` opens reports only for
            // indexes 1 to 5 and puts the selection back to 0 afterwards.
            cboReports.Items.Add("Reports");
            cboReports.Items.Add("Pressure containment");
            cboReports.Items.Add("Collapse and Prop. Buckling");
            cboReports.Items.Add("Load comb. - Load Controlled");
            cboReports.Items.Add("Load comb. - Disp. Controlled");
            cboReports.Items.Add("All limit states");
            cboReports.SelectedIndex = 0;

            cboSCBurstOper.Items.Clear();
            cboSCBurstOper.Items.Add("Low");
            cboSCBurstOper.Items.Add("Medium");
            cboSCBurstOper.Items.Add("High");
            cboSCBurstOper.Items.Add("AllFactors=1");
            cboSCBurstOper.SelectedIndex = 0;

            cboCodeVersion.Items.Clear();
            cboCodeVersion.Items.Add("DNV-OS-F101 2007/2013");
            // No index is set for this list, so nothing is selected until the user picks one.
            cboCodeVersion.Items.Add("DNV-OS-F101 2000");

            cboConditionCollapse.Items.Clear();
            cboConditionCollapse.Items.Add("Empty");
            cboConditionCollapse.SelectedIndex = 0;

            cboSCCollapse.Items.Clear();
            cboSCCollapse.Items.Add("Low");
            cboSCCollapse.Items.Add("Medium");
            cboSCCollapse.Items.Add("High");
            cboSCCollapse.Items.Add("AllFactors=1");
            cboSCCollapse.SelectedIndex = 0;

            cboConditionPropBuck.Items.Clear();
            cboConditionPropBuck.Items.Add("Empty");
            cboConditionPropBuck.SelectedIndex = 0;

            cboSCPropBuck.Items.Clear();
            cboSCPropBuck.Items.Add("Low");
            cboSCPropBuck.Items.Add("Medium");
            cboSCPropBuck.Items.Add("High");
            cboSCPropBuck.Items.Add("AllFactors=1");
            cboSCPropBuck.SelectedIndex = 0;

            cboConditionLoadComb.Items.Clear();
            cboConditionLoadComb.Items.Add("Empty");
            cboConditionLoadComb.Items.Add("System test"); // burst test pres. loading
            cboConditionLoadComb.Items.Add("Operation");   //additional operation overpressure loading
            // Index 2 is "Operation", the default condition for load combination.
            cboConditionLoadComb.SelectedIndex = 2;


            cboSCLoadComb.Items.Clear();
            cboSCLoadComb.Items.Add("Low");
            cboSCLoadComb.Items.Add("Medium");
            cboSCLoadComb.Items.Add("High");
            cboSCLoadComb.Items.Add("AllFactors=1");
            cboSCLoadComb.SelectedIndex = 0;
        }
        /// <summary>
        /// Index 0 (2007/2013) hides the anisotropy input and its label. Any other index, including
        /// -1 with nothing selected, takes the 2000 branch and shows the box with a yellow
        /// background.
        /// </summary>
        private void cboCodeVersion_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (cboCodeVersion.SelectedIndex == 0)
            {
                VersionString.Content = "Code check are done according to the 2007/2013 version of DNV-OS-F101.";
                txtAnisFact.Background = Brushes.Black;
                txtAnisFact.Visibility = Visibility.Hidden;
                txtAnisFactLable.Visibility = Visibility.Hidden;
            }
            else
            {
                VersionString.Content = "Code check are done according to the 2000 version of DNV-OS-F101.";
                txtAnisFact.Background = Brushes.Yellow;
                txtAnisFact.Visibility = Visibility.Visible;
                txtAnisFactLable.Visibility = Visibility.Visible;
            }
        }
        /// <summary>
        /// Picks the grade entry whose SMYS matches the typed value to within 1e-9. Entries 0-6 are
        /// the DNV grades and 7-14 the X grades, in the order they are added in
        /// InitializeComboBoxs. Any other value, or no number, selects the last entry, "-".
        /// Inserting or reordering grade items shifts these indexes.
        /// </summary>
        private void txtSMYS_LostFocus(object sender, RoutedEventArgs e)
        {
            if (!double.TryParse(txtSMYS.Text, out _))
            {
                cboMaterialGrade.SelectedIndex = cboMaterialGrade.Items.Count - 1;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 245) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 0;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 290) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 1;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 360) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 2;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 415) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 3;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 450) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 4;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 485) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 5;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 555) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 6;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 289.6) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 7;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 317.2) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 8;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 358.5) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 9;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 386.1) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 10;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 413.7) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 11;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 448.2) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 12;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 482.7) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 13;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMYS.Text) - 551.6) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 14;
            }
            else
            {
                cboMaterialGrade.SelectedIndex = cboMaterialGrade.Items.Count - 1;
            }
            // Clears the help text, as the other LostFocus handlers do.
            SetDefaultTxtInfoStyle();
        }
        /// <summary>
        /// Works the same way as `txtSMYS_LostFocus`, but compares tensile values with the same
        /// grade indexes. The two handlers set the grade independently, so the box left last
        /// decides the selection. The lists also overlap: 415 picks index 3 here via SMYS but index
        /// 1 via SMTS, and 413.7 picks index 11 via SMYS but index 7 via SMTS.
        /// </summary>
        private void txtSMTS_LostFocus(object sender, RoutedEventArgs e)
        {
            // Empty or non-numeric text selects the trailing "-" entry.
            if (!double.TryParse(txtSMTS.Text, out _))
            {
                cboMaterialGrade.SelectedIndex = cboMaterialGrade.Items.Count - 1;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 370) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 0;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 415) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 1;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 460) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 2;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 520) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 3;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 535) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 4;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 570) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 5;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 625) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 6;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 413.7) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 7;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 434.4) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 8;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 455.1) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 9;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 489.5) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 10;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 517.1) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 11;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 530.9) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 12;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 565.4) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 13;
            }
            else if (Math.Abs(Convert.ToDouble(txtSMTS.Text) - 620.6) < (1e-9))
            {
                cboMaterialGrade.SelectedIndex = 14;
            }
            else
            {
                cboMaterialGrade.SelectedIndex = cboMaterialGrade.Items.Count - 1;
            }
            SetDefaultTxtInfoStyle();
        }
        /// <summary>
        /// Builds the PDF path from the folder one level above the running assembly's folder, plus
        /// `doc\dnv-os-f101.pdf`, and passes it to `Process.Start`.
        /// </summary>
        private void cmdDNVOSF101_Click(object sender, RoutedEventArgs e)
        {
            // get executing assembly
            var assembly = Assembly.GetExecutingAssembly();

            // get location
            string location = assembly.Location;

            // get folder
            string test = System.IO.Path.GetDirectoryName(location);
            // `GetDirectoryName` returns null for a root path, so the click then does nothing.
            if (test == null) return;

            var directory = new DirectoryInfo(test);
            // An assembly folder at drive root has no parent, and the click also does nothing in
            // that case.
            if (directory.Parent == null) return;

            string newStr = directory.Parent.FullName;
            Process.Start(newStr + "\\doc\\dnv-os-f101.pdf");
        }
        /// <summary>
        /// Shows D/t based on outside diameter. Example: OD 508 with t 20 gives 25.4, shown as "D/t
        /// = 25.4". With "ID" chosen, 468 and 20 become 468 + 2*20 = 508, which gives the same
        /// result.
        /// </summary>
        private void UpdatelblDtRatio()
        {
            // Because this runs on every keystroke through TextChanged, it returns early while
            // either box is empty and leaves the label unchanged.
            if ((txtSteelDiameter.Text.Length == 0) || (txtSteelThickness.Text.Length == 0)) return;

            try
            {
                // Parses with the invariant culture, so "." is the decimal separator. Text that is
                // not a number, such as a half-typed "12a", throws and reaches the catch.
                double diam = Double.Parse(txtSteelDiameter.Text, CultureInfo.InvariantCulture);
                double thick = Double.Parse(txtSteelThickness.Text, CultureInfo.InvariantCulture);

                if (cboIDOD.Text.Equals("ID"))
                {
                    diam = diam + 2 * thick; // For ID, make OD conversion
                }

                // A zero or negative thickness leaves the label as it was, which avoids dividing
                // by zero.
                if (thick > 0)
                {
                    lblDtRatio.Content = "D/t = " + string.Format("{0:0.0}", diam / thick);
                }
            }
            catch (Exception)
            {
                // Any parse failure shows this message and leaves the label unchanged.
                MessageBox.Show("Input error, please check Diameter/Thickness.");
                return;
            }
        }
        private void txtSteelDiameter_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdatelblDtRatio();
        }
        private void txtSteelThickness_TextChanged(object sender, TextChangedEventArgs e)
        {
            UpdatelblDtRatio();
        }
        /// <summary>
        /// Recomputes when the user leaves the ID/OD box, because switching ID/OD does not change
        /// either text box.
        /// </summary>
        private void cboIDOD_LostFocus(object sender, RoutedEventArgs e)
        {
            UpdatelblDtRatio();
        }
        private void txtKpStart_GotFocus(object sender, RoutedEventArgs e)
        {
            // Every GotFocus handler below follows this pattern: it looks up help by form name and
            // control name and shows it in green. The matching LostFocus handler clears it.
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtKpStart"));
        }
        /// <summary>
        /// Resets the info box to empty text on white, the state every LostFocus handler returns
        /// to.
        /// </summary>
        private void SetDefaultTxtInfoStyle()
        {
            txtInfo.Text = "";
            txtInfo.Background = new SolidColorBrush(Colors.White);
        }
        /// <summary>
        /// A new brush is created on each call; only the colour matters here.
        /// </summary>
        private void SetTxtInfoHelpText(string text)
        {
            txtInfo.Text = text;
            txtInfo.Background = new SolidColorBrush(Colors.LightGreen);
        }
        private void txtKpStart_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtKpEnd_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtKpEnd"));

        }
        private void txtKpEnd_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void cboSection_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void cboSection_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "cboSection"));

        }
        private void txtSteelDiameter_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtSteelDiameter"));

        }
        private void txtSteelDiameter_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtSteelThickness_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtSteelThickness_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtSteelThickness"));

        }
        private void txtThickFabr_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtThickFabr"));

        }
        private void txtThickFabr_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtOvality_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtOvality_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtOvality"));

        }
        private void txtGirthWeldFact_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtGirthWeldFact"));

        }
        private void txtGirthWeldFact_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }

        private void txtSMYS_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtSMYS"));
        }
        private void txtSMTS_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtSMTS"));
        }
        private void txtFyTemp_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtFyTemp"));

        }
        private void txtFuTemp_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtFuTemp"));
        }
        private void txtEmod_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtEmod"));
        }
        private void txtPoiss_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtPoiss"));
        }
        private void txtAnisFact_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtAnisFact"));
        }
        private void txtHardFact_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtHardFact"));
        }
        private void txtFabrFact_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtFabrFact"));
        }
        private void cboSupplU_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "cboSupplU"));
        }
        private void txtDesignRefPressure_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtDesignRefPressure"));
        }
        private void txtDesignRefHeight_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtDesignRefHeight"));
        }
        private void txtDesignMassDens_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtDesignMassDens"));
        }
        /// <summary>
        /// The help text for the test pressure carries two values worked out from the design
        /// inputs. val1 is the incidental-to-design ratio times the design pressure, plus the
        /// hydrostatic head of the design fluid over the reference height plus depth. For example,
        /// ratio 1.1, pressure 100, density 1025, height 0 and depth 100 give 1.1*100 +
        /// 0.00001*1025*9.81*100 = 110 + 10.06 = 120.06. A box that holds no number counts as NaN,
        /// which the help text shows as "NaN".
        /// </summary>
        private void txtTestRefPressure_GotFocus(object sender, RoutedEventArgs e)
        {
            // Local helper that turns a box with no number into NaN. NaN propagates through the
            // sums, so one empty input makes `val1` or `val2` NaN.
            double Value(TextBox box) => double.TryParse(box.Text, out var value) ? value : double.NaN;

            var val1 = Value(txtIncDesPresRatio) * Value(txtDesignRefPressure) +
                       0.00001 * Value(txtDesignMassDens) * 9.81 * (Value(txtDesignRefHeight) + Value(txtDepth));

            // Hydrostatic head of the test fluid over the same height plus depth, without a
            // pressure term. Example: test density 1000, height 0 and depth 100 give
            // 0.00001*1000*9.81*100 = 9.81.
            var val2 = 0.00001 * Value(txtTestMassDens) * 9.81 * (Value(txtDesignRefHeight) + Value(txtDepth));

            // Both derived values are passed to `GetHelpText` along with the keys, so this help
            // text is built again each time the box gains focus.
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtTestRefPressure", val1, val2));
        }
        private void txtTestRefHeight_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtTestRefHeight"));
        }
        private void txtTestMassDens_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtTestMassDens"));
        }
        private void txtIncDesPresRatio_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtIncDesPresRatio"));
        }
        private void txtDepth_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtDepth"));
        }
        private void txtExtMassDens_GotFocus(object sender, RoutedEventArgs e)
        {
            SetTxtInfoHelpText(CommonFunctions.GetHelpText(FormName, "txtExtMassDens"));
        }
        private void txtFyTemp_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtFuTemp_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtEmod_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtPoiss_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtAnisFact_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtHardFact_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtFabrFact_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void cboSupplU_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtDesignRefPressure_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtDesignRefHeight_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtDesignMassDens_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtTestRefPressure_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtTestRefHeight_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtTestMassDens_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtIncDesPresRatio_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtExtMassDens_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        private void txtDepth_LostFocus(object sender, RoutedEventArgs e)
        {
            SetDefaultTxtInfoStyle();
        }
        /// <summary>
        /// Reads the utilisation ratio in result row 3. A value below 1.001 means no arrestor
        /// dialog is needed; the small margin keeps a ratio of exactly 1 from opening it. Without a
        /// ratio (no result yet) nothing happens.
        /// </summary>
        private void cmdBuckleArrestors_Click(object sender, RoutedEventArgs e)
        {
            double xx;
            // Text that is not a number, such as an empty box before any result exists, makes the
            // click do nothing.
            if (!double.TryParse(_txtURatio_3.Text, out xx)) return;
            if (xx < 1.001)
            {
                MessageBox.Show("Buckle arrestors not required.");
                return;
            }
            // Each click creates a new window and a new view model, so no dialog state carries
            // over between openings. `ShowDialog` blocks this form until the dialog is closed.
            var buckleArrestors = new BuckleArrestors { DataContext = new BuckleArrestorsViewModel() };
            buckleArrestors.ShowDialog();
        }

        #endregion

        #region Event handlers

        /// <summary>
        /// The null check lets the event be raised before anyone has subscribed.
        /// </summary>
        protected virtual void OnExecuteMethod()
        {
            if (ExecuteMethod != null) ExecuteMethod(this, EventArgs.Empty);
        }

        private void cboReports_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Subscribers run before any report window is created, including when the index is 0
            // or was just reset to 0.
            OnExecuteMethod();
            if (cboReports.SelectedIndex == 1)
            {
                // Each viewer is given a report name string; reports 1 to 4 each open one window.
                var rep = new ReportViewer("DNVOSF101BurstReport");
                // Resetting to the placeholder before `Show` lets the same report be chosen again.
                // If this handler runs again for index 0, it only raises the event and opens
                // nothing.
                cboReports.SelectedIndex = 0;
                rep.Show();
            }
            else if (cboReports.SelectedIndex == 2)
            {
                var rep = new ReportViewer("DNVOSF101CollAndPBReport");
                cboReports.SelectedIndex = 0;
                rep.Show();
            }
            else if (cboReports.SelectedIndex == 3)
            {
                var rep = new ReportViewer("DNVOSF101LoadCombLCCReport");
                cboReports.SelectedIndex = 0;
                rep.Show();
            }
            else if (cboReports.SelectedIndex == 4)
            {
                var rep = new ReportViewer("DNVOSF101LoadCombDCCReport");
                cboReports.SelectedIndex = 0;
                rep.Show();
            }
            else if (cboReports.SelectedIndex == 5)
            {
                // "All limit states" creates all four viewers. The selection is reset before they
                // are shown, and they open in this order.
                var rep1 = new ReportViewer("DNVOSF101BurstReport");
                var rep2 = new ReportViewer("DNVOSF101CollAndPBReport");
                var rep3 = new ReportViewer("DNVOSF101LoadCombLCCReport");
                var rep4 = new ReportViewer("DNVOSF101LoadCombDCCReport");
                cboReports.SelectedIndex = 0;

                rep1.Show();
                rep2.Show();
                rep3.Show();
                rep4.Show();
            }
        }

        #endregion
    }
}
