namespace MainProg
{
    partial class FormLicenseConfiguration
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.pictureBoxDestIcon = new System.Windows.Forms.PictureBox();
            this.labelDestinationFolders = new System.Windows.Forms.Label();
            this.labelDescription = new System.Windows.Forms.Label();
            this.labelFolder32Bits = new System.Windows.Forms.Label();
            this.textBoxFolder32Bits = new System.Windows.Forms.TextBox();
            this.labelFolder64Bits = new System.Windows.Forms.Label();
            this.textBoxFolder64Bits = new System.Windows.Forms.TextBox();
            this.labelWorkspaceFolder = new System.Windows.Forms.Label();
            this.textBoxWorkspaceFolder = new System.Windows.Forms.TextBox();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDestIcon)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonCancel
            // 
            this.buttonCancel.Location = new System.Drawing.Point(409, 310);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 28);
            this.buttonCancel.TabIndex = 5;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Location = new System.Drawing.Point(328, 310);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(75, 28);
            this.buttonNext.TabIndex = 4;
            this.buttonNext.Text = "Next >";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::MainProg.Properties.Resources.IsDialogBannerOBBEBEX;
            this.pictureBox1.InitialImage = null;
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(499, 59);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 6;
            this.pictureBox1.TabStop = false;
            // 
            // pictureBoxDestIcon
            // 
            this.pictureBoxDestIcon.Image = global::MainProg.Properties.Resources.DestIcon;
            this.pictureBoxDestIcon.Location = new System.Drawing.Point(15, 80);
            this.pictureBoxDestIcon.Name = "pictureBoxDestIcon";
            this.pictureBoxDestIcon.Size = new System.Drawing.Size(32, 32);
            this.pictureBoxDestIcon.TabIndex = 7;
            this.pictureBoxDestIcon.TabStop = false;
            // 
            // labelDestinationFolders
            // 
            this.labelDestinationFolders.BackColor = System.Drawing.SystemColors.Window;
            this.labelDestinationFolders.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDestinationFolders.Location = new System.Drawing.Point(15, 8);
            this.labelDestinationFolders.Name = "labelDestinationFolders";
            this.labelDestinationFolders.Size = new System.Drawing.Size(390, 20);
            this.labelDestinationFolders.TabIndex = 8;
            this.labelDestinationFolders.Text = "Destination folders";
            // 
            // labelDescription
            // 
            this.labelDescription.BackColor = System.Drawing.SystemColors.Window;
            this.labelDescription.Location = new System.Drawing.Point(16, 32);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(390, 22);
            this.labelDescription.TabIndex = 9;
            this.labelDescription.Text = "Select the folders used by the applications.";
            // 
            // labelFolder32Bits
            // 
            this.labelFolder32Bits.Location = new System.Drawing.Point(60, 80);
            this.labelFolder32Bits.Name = "labelFolder32Bits";
            this.labelFolder32Bits.Size = new System.Drawing.Size(420, 20);
            this.labelFolder32Bits.TabIndex = 10;
            this.labelFolder32Bits.Text = "Installation folder for 32 bits applications:";
            // 
            // textBoxFolder32Bits
            // 
            this.textBoxFolder32Bits.Location = new System.Drawing.Point(60, 102);
            this.textBoxFolder32Bits.Name = "textBoxFolder32Bits";
            this.textBoxFolder32Bits.Size = new System.Drawing.Size(420, 21);
            this.textBoxFolder32Bits.TabIndex = 1;
            // 
            // labelFolder64Bits
            // 
            this.labelFolder64Bits.Location = new System.Drawing.Point(60, 140);
            this.labelFolder64Bits.Name = "labelFolder64Bits";
            this.labelFolder64Bits.Size = new System.Drawing.Size(420, 20);
            this.labelFolder64Bits.TabIndex = 11;
            this.labelFolder64Bits.Text = "Installation folder for 64 bits applications:";
            // 
            // textBoxFolder64Bits
            // 
            this.textBoxFolder64Bits.Location = new System.Drawing.Point(60, 162);
            this.textBoxFolder64Bits.Name = "textBoxFolder64Bits";
            this.textBoxFolder64Bits.Size = new System.Drawing.Size(420, 21);
            this.textBoxFolder64Bits.TabIndex = 2;
            // 
            // labelWorkspaceFolder
            // 
            this.labelWorkspaceFolder.Location = new System.Drawing.Point(60, 200);
            this.labelWorkspaceFolder.Name = "labelWorkspaceFolder";
            this.labelWorkspaceFolder.Size = new System.Drawing.Size(420, 20);
            this.labelWorkspaceFolder.TabIndex = 12;
            this.labelWorkspaceFolder.Text = "Workspaces folder:";
            // 
            // textBoxWorkspaceFolder
            // 
            this.textBoxWorkspaceFolder.Location = new System.Drawing.Point(60, 222);
            this.textBoxWorkspaceFolder.Name = "textBoxWorkspaceFolder";
            this.textBoxWorkspaceFolder.Size = new System.Drawing.Size(420, 21);
            this.textBoxWorkspaceFolder.TabIndex = 3;
            // 
            // FormLicenseConfiguration
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.ClientSize = new System.Drawing.Size(499, 343);
            this.Controls.Add(this.textBoxWorkspaceFolder);
            this.Controls.Add(this.labelWorkspaceFolder);
            this.Controls.Add(this.textBoxFolder64Bits);
            this.Controls.Add(this.labelFolder64Bits);
            this.Controls.Add(this.textBoxFolder32Bits);
            this.Controls.Add(this.labelFolder32Bits);
            this.Controls.Add(this.labelDescription);
            this.Controls.Add(this.labelDestinationFolders);
            this.Controls.Add(this.pictureBoxDestIcon);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.buttonCancel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.Name = "FormLicenseConfiguration";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "MELVENIX GL - Software Installer";
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBoxDestIcon)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Button buttonNext;
        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.PictureBox pictureBoxDestIcon;
        private System.Windows.Forms.Label labelDestinationFolders;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Label labelFolder32Bits;
        private System.Windows.Forms.TextBox textBoxFolder32Bits;
        private System.Windows.Forms.Label labelFolder64Bits;
        private System.Windows.Forms.TextBox textBoxFolder64Bits;
        private System.Windows.Forms.Label labelWorkspaceFolder;
        private System.Windows.Forms.TextBox textBoxWorkspaceFolder;
    }
}
