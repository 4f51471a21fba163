using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MainProg
{
    /// <summary>
    /// Shown when products are installed: leads to the selection dialog or to the uninstall dialog.
    /// </summary>
    [Localizable(false)]
    public partial class FormMaintenanceSelection : Form
    {
        public FormMaintenanceSelection()
        {
            InitializeComponent();
            Utils.ConfigureFonts(this);
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            Program.NextDlg = radioButtonUninstall.Checked ? Program.NextDialog.Uninstall : Program.NextDialog.ApplicationSelection;
            Program.CurrentDialogPosition = Location;
            Close();
        }

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            // NextDlg stays None, which ends the program.
            Program.CurrentDialogPosition = Location;
            Close();
        }
    }
}
