using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace MainProg
{
    /// <summary>
    /// Shown first when no product is installed: sets the installation and workspaces folders.
    /// </summary>
    [Localizable(false)]
    public partial class FormLicenseConfiguration : Form
    {
        public FormLicenseConfiguration()
        {
            InitializeComponent();
            Utils.ConfigureFonts(this);

            var settings = Program.AppConfig.UserAppSettings;
            textBoxFolder32Bits.Text = settings.SelectedRootFolder32Bits;
            textBoxFolder64Bits.Text = settings.SelectedRootFolder64Bits;
            textBoxWorkspaceFolder.Text = settings.SelectedWorkspaceFolder;
        }

        /// <summary>
        /// Stores a changed folder through its setter. A refused value (the setter shows why and
        /// keeps the old one) puts the stored value back in the box and returns false.
        /// </summary>
        private static bool ApplyFolder(TextBox textBox, Func<string> get, Action<string> set)
        {
            if (textBox.Text == get())
            {
                return true;
            }
            set(textBox.Text);
            if (textBox.Text == get())
            {
                return true;
            }
            textBox.Text = get();
            return false;
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            var settings = Program.AppConfig.UserAppSettings;
            // Each box is applied even after a refusal, so every refused box is reset at once.
            var ok = ApplyFolder(textBoxFolder32Bits, () => settings.SelectedRootFolder32Bits, v => settings.SelectedRootFolder32Bits = v);
            ok &= ApplyFolder(textBoxFolder64Bits, () => settings.SelectedRootFolder64Bits, v => settings.SelectedRootFolder64Bits = v);
            ok &= ApplyFolder(textBoxWorkspaceFolder, () => settings.SelectedWorkspaceFolder, v => settings.SelectedWorkspaceFolder = v);
            if (!ok)
            {
                return;
            }
            settings.SaveSettings();
            Program.NextDlg = Program.NextDialog.ApplicationSelection;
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
