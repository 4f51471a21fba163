using System.ComponentModel;
using MainProg.Properties;

namespace MainProg
{
    partial class FormApplicationsSelections
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
                _tagFont.Dispose();
                _descrFont.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormApplicationsSelections));
            this.SelectProductDialogDescription = new System.Windows.Forms.Label();
            this.buttonBack = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonNext = new System.Windows.Forms.Button();
            this.StatusLabel = new System.Windows.Forms.Label();
            this.imageList1 = new System.Windows.Forms.ImageList(this.components);
            this.labelDescription = new System.Windows.Forms.Label();
            this.buttonClearAll = new System.Windows.Forms.Button();
            this.labelApplicationsAndPackages = new System.Windows.Forms.Label();
            this.pictureBox2 = new System.Windows.Forms.PictureBox();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.listBoxDescription = new System.Windows.Forms.ListBox();
            this.contextMenuStripApplicationsSelections = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.copyDescriptionToClipboardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.checkBoxShowAllAvailableMelvenixSoftwareGroups = new System.Windows.Forms.CheckBox();
            this.buttonSelectAll = new System.Windows.Forms.Button();
            this.buttonShowPackageContents = new System.Windows.Forms.Button();
            this.textBoxPackageInfo = new System.Windows.Forms.TextBox();
            this.buttonShowIconAnnotations = new System.Windows.Forms.Button();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.folderTreeD1 = new MainProg.FolderTreeD();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.contextMenuStripApplicationsSelections.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.folderTreeD1)).BeginInit();
            this.SuspendLayout();
            // 
            // SelectProductDialogDescription
            // 
            this.SelectProductDialogDescription.BackColor = System.Drawing.SystemColors.Window;
            this.SelectProductDialogDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.SelectProductDialogDescription.ForeColor = System.Drawing.SystemColors.ControlText;
            this.SelectProductDialogDescription.Location = new System.Drawing.Point(3, 28);
            this.SelectProductDialogDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.SelectProductDialogDescription.Name = "SelectProductDialogDescription";
            this.SelectProductDialogDescription.Size = new System.Drawing.Size(606, 25);
            this.SelectProductDialogDescription.TabIndex = 5;
            this.SelectProductDialogDescription.Text = "Select the MELVENIX GL - Software applications that you want to install.";
            // 
            // buttonBack
            // 
            this.buttonBack.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonBack.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonBack.Location = new System.Drawing.Point(676, 439);
            this.buttonBack.Name = "buttonBack";
            this.buttonBack.Size = new System.Drawing.Size(75, 28);
            this.buttonBack.TabIndex = 6;
            this.buttonBack.Text = "< Back";
            this.buttonBack.UseVisualStyleBackColor = true;
            this.buttonBack.Click += new System.EventHandler(this.buttonBack_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonCancel.Location = new System.Drawing.Point(846, 439);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 28);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonNext.Enabled = false;
            this.buttonNext.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonNext.Location = new System.Drawing.Point(763, 439);
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Size = new System.Drawing.Size(75, 28);
            this.buttonNext.TabIndex = 1;
            this.buttonNext.Text = "Next >";
            this.buttonNext.UseVisualStyleBackColor = true;
            this.buttonNext.Click += new System.EventHandler(this.buttonNext_Click);
            // 
            // StatusLabel
            // 
            this.StatusLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.StatusLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StatusLabel.Location = new System.Drawing.Point(8, 375);
            this.StatusLabel.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.StatusLabel.Name = "StatusLabel";
            this.StatusLabel.Size = new System.Drawing.Size(913, 25);
            this.StatusLabel.TabIndex = 10;
            this.StatusLabel.Text = "Status:";
            // 
            // imageList1
            // 
            this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
            this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
            this.imageList1.Images.SetKeyName(0, "ucheck16x16.ico");
            this.imageList1.Images.SetKeyName(1, "check16x16.ico");
            this.imageList1.Images.SetKeyName(2, "Disable-1.ico");
            this.imageList1.Images.SetKeyName(3, "check16x16-partly.ico");
            this.imageList1.Images.SetKeyName(4, "checked darkblue.ico");
            this.imageList1.Images.SetKeyName(5, "ucheck-Warn.ico");
            this.imageList1.Images.SetKeyName(6, "check16x16-Warn.ico");
            this.imageList1.Images.SetKeyName(7, "check-partly-Warn.ico");
            this.imageList1.Images.SetKeyName(8, "checked darkblue -partly.ico");
            this.imageList1.Images.SetKeyName(9, "uncheck16x16-partly.ico");
            this.imageList1.Images.SetKeyName(10, "checked darkblue -partly-Warn.ico");
            this.imageList1.Images.SetKeyName(11, "checked darkblue -Warn.ico");
            this.imageList1.Images.SetKeyName(12, "checked green-partly.ico");
            this.imageList1.Images.SetKeyName(13, "uncheck partly - warning.ico");
            this.imageList1.Images.SetKeyName(14, "checked blueviolet.ico");
            // 
            // labelDescription
            // 
            this.labelDescription.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelDescription.Location = new System.Drawing.Point(0, 0);
            this.labelDescription.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelDescription.Name = "labelDescription";
            this.labelDescription.Size = new System.Drawing.Size(596, 280);
            this.labelDescription.TabIndex = 16;
            this.labelDescription.Text = "Description";
            // 
            // buttonClearAll
            // 
            this.buttonClearAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonClearAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonClearAll.Location = new System.Drawing.Point(98, 403);
            this.buttonClearAll.Name = "buttonClearAll";
            this.buttonClearAll.Size = new System.Drawing.Size(82, 28);
            this.buttonClearAll.TabIndex = 5;
            this.buttonClearAll.Text = "Clear all";
            this.buttonClearAll.UseVisualStyleBackColor = true;
            this.buttonClearAll.Click += new System.EventHandler(this.buttonClearAll_Click);
            // 
            // labelApplicationsAndPackages
            // 
            this.labelApplicationsAndPackages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelApplicationsAndPackages.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.labelApplicationsAndPackages.Location = new System.Drawing.Point(0, 0);
            this.labelApplicationsAndPackages.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelApplicationsAndPackages.Name = "labelApplicationsAndPackages";
            this.labelApplicationsAndPackages.Size = new System.Drawing.Size(299, 280);
            this.labelApplicationsAndPackages.TabIndex = 19;
            this.labelApplicationsAndPackages.Text = "Applications and packages";
            // 
            // pictureBox2
            // 
            this.pictureBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.pictureBox2.Image = global::MainProg.Properties.Resources.IsDialogBannerOBBEBEX;
            this.pictureBox2.Location = new System.Drawing.Point(434, 0);
            this.pictureBox2.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pictureBox2.Name = "pictureBox2";
            this.pictureBox2.Size = new System.Drawing.Size(490, 58);
            this.pictureBox2.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox2.TabIndex = 21;
            this.pictureBox2.TabStop = false;
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = ((System.Drawing.Image)(resources.GetObject("pictureBox1.Image")));
            this.pictureBox1.Location = new System.Drawing.Point(0, 0);
            this.pictureBox1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(499, 58);
            this.pictureBox1.SizeMode = System.Windows.Forms.PictureBoxSizeMode.StretchImage;
            this.pictureBox1.TabIndex = 4;
            this.pictureBox1.TabStop = false;
            // 
            // listBoxDescription
            // 
            this.listBoxDescription.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.listBoxDescription.ContextMenuStrip = this.contextMenuStripApplicationsSelections;
            this.listBoxDescription.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawVariable;
            this.listBoxDescription.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.listBoxDescription.FormattingEnabled = true;
            this.listBoxDescription.HorizontalScrollbar = true;
            this.listBoxDescription.ItemHeight = 18;
            this.listBoxDescription.Location = new System.Drawing.Point(3, 17);
            this.listBoxDescription.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.listBoxDescription.Name = "listBoxDescription";
            this.listBoxDescription.Size = new System.Drawing.Size(593, 256);
            this.listBoxDescription.TabIndex = 23;
            this.listBoxDescription.DrawItem += new System.Windows.Forms.DrawItemEventHandler(this.listBoxDescription_DrawItem);
            // 
            // contextMenuStripApplicationsSelections
            // 
            this.contextMenuStripApplicationsSelections.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuStripApplicationsSelections.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.copyDescriptionToClipboardToolStripMenuItem});
            this.contextMenuStripApplicationsSelections.Name = "contextMenuStripApplicationsSelections";
            this.contextMenuStripApplicationsSelections.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.contextMenuStripApplicationsSelections.ShowImageMargin = false;
            this.contextMenuStripApplicationsSelections.Size = new System.Drawing.Size(272, 28);
            this.contextMenuStripApplicationsSelections.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStripApplicationsSelections_Opening);
            this.contextMenuStripApplicationsSelections.Click += new System.EventHandler(this.contextMenuStripApplicationsSelections_Click);
            // 
            // copyDescriptionToClipboardToolStripMenuItem
            // 
            this.copyDescriptionToClipboardToolStripMenuItem.Name = "copyDescriptionToClipboardToolStripMenuItem";
            this.copyDescriptionToClipboardToolStripMenuItem.ShowShortcutKeys = false;
            this.copyDescriptionToClipboardToolStripMenuItem.Size = new System.Drawing.Size(271, 24);
            this.copyDescriptionToClipboardToolStripMenuItem.Text = "Copy description text to clipboard";
            // 
            // checkBoxShowAllAvailableMelvenixSoftwareGroups
            // 
            this.checkBoxShowAllAvailableMelvenixSoftwareGroups.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.checkBoxShowAllAvailableMelvenixSoftwareGroups.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.checkBoxShowAllAvailableMelvenixSoftwareGroups.Location = new System.Drawing.Point(189, 406);
            this.checkBoxShowAllAvailableMelvenixSoftwareGroups.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.checkBoxShowAllAvailableMelvenixSoftwareGroups.Name = "checkBoxShowAllAvailableMelvenixSoftwareGroups";
            this.checkBoxShowAllAvailableMelvenixSoftwareGroups.Size = new System.Drawing.Size(562, 25);
            this.checkBoxShowAllAvailableMelvenixSoftwareGroups.TabIndex = 25;
            this.checkBoxShowAllAvailableMelvenixSoftwareGroups.Text = "Display all available MELVENIX GL - Software applications and packages on this compute" +
    "r";
            this.checkBoxShowAllAvailableMelvenixSoftwareGroups.UseVisualStyleBackColor = true;
            this.checkBoxShowAllAvailableMelvenixSoftwareGroups.CheckedChanged += new System.EventHandler(this.checkBoxShowAllAvailableMelvenixSoftwareApplications_CheckedChanged);
            // 
            // buttonSelectAll
            // 
            this.buttonSelectAll.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonSelectAll.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonSelectAll.Location = new System.Drawing.Point(11, 403);
            this.buttonSelectAll.Name = "buttonSelectAll";
            this.buttonSelectAll.Size = new System.Drawing.Size(82, 28);
            this.buttonSelectAll.TabIndex = 4;
            this.buttonSelectAll.Text = "Select all";
            this.buttonSelectAll.UseVisualStyleBackColor = true;
            this.buttonSelectAll.Click += new System.EventHandler(this.buttonSelectAll_Click);
            this.buttonSelectAll.KeyDown += new System.Windows.Forms.KeyEventHandler(this.buttonSelectAll_KeyDown);
            this.buttonSelectAll.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.buttonSelectAll_KeyPress);
            // 
            // buttonShowPackageContents
            // 
            this.buttonShowPackageContents.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonShowPackageContents.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonShowPackageContents.Location = new System.Drawing.Point(11, 439);
            this.buttonShowPackageContents.Name = "buttonShowPackageContents";
            this.buttonShowPackageContents.Size = new System.Drawing.Size(188, 28);
            this.buttonShowPackageContents.TabIndex = 26;
            this.buttonShowPackageContents.Text = "View package contents";
            this.buttonShowPackageContents.UseVisualStyleBackColor = true;
            this.buttonShowPackageContents.Click += new System.EventHandler(this.buttonShowPackageContents_Click);
            // 
            // textBoxPackageInfo
            // 
            this.textBoxPackageInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxPackageInfo.BackColor = System.Drawing.SystemColors.Control;
            this.textBoxPackageInfo.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBoxPackageInfo.Enabled = false;
            this.textBoxPackageInfo.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.textBoxPackageInfo.Location = new System.Drawing.Point(209, 443);
            this.textBoxPackageInfo.Name = "textBoxPackageInfo";
            this.textBoxPackageInfo.Size = new System.Drawing.Size(461, 17);
            this.textBoxPackageInfo.TabIndex = 27;
            this.textBoxPackageInfo.Text = "...";
            // 
            // buttonShowIconAnnotations
            // 
            this.buttonShowIconAnnotations.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonShowIconAnnotations.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.buttonShowIconAnnotations.Location = new System.Drawing.Point(760, 403);
            this.buttonShowIconAnnotations.Name = "buttonShowIconAnnotations";
            this.buttonShowIconAnnotations.Size = new System.Drawing.Size(161, 28);
            this.buttonShowIconAnnotations.TabIndex = 28;
            this.buttonShowIconAnnotations.Text = "Icons descriptions";
            this.buttonShowIconAnnotations.UseVisualStyleBackColor = true;
            this.buttonShowIconAnnotations.Click += new System.EventHandler(this.buttonShowIconAnnotations_Click);
            // 
            // splitContainer1
            // 
            this.splitContainer1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.splitContainer1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.splitContainer1.Location = new System.Drawing.Point(13, 78);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.folderTreeD1);
            this.splitContainer1.Panel1.Controls.Add(this.labelApplicationsAndPackages);
            this.splitContainer1.Panel1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.listBoxDescription);
            this.splitContainer1.Panel2.Controls.Add(this.labelDescription);
            this.splitContainer1.Panel2.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.splitContainer1.Size = new System.Drawing.Size(899, 280);
            this.splitContainer1.SplitterDistance = 299;
            this.splitContainer1.TabIndex = 29;
            // 
            // folderTreeD1
            // 
            this.folderTreeD1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.folderTreeD1.DrawMode = System.Windows.Forms.TreeViewDrawMode.OwnerDrawText;
            this.folderTreeD1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.folderTreeD1.ItemHeight = 18;
            this.folderTreeD1.Location = new System.Drawing.Point(0, 17);
            this.folderTreeD1.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.folderTreeD1.Name = "folderTreeD1";
            this.folderTreeD1.ShowNodeToolTips = true;
            this.folderTreeD1.Size = new System.Drawing.Size(299, 263);
            this.folderTreeD1.Sorted = true;
            this.folderTreeD1.StateImageList = this.imageList1;
            this.folderTreeD1.TabIndex = 22;
            this.folderTreeD1.DrawNode += new System.Windows.Forms.DrawTreeNodeEventHandler(this.folderTreeD1_DrawNode);
            this.folderTreeD1.BeforeSelect += new System.Windows.Forms.TreeViewCancelEventHandler(this.folderTreeD1_BeforeSelect);
            this.folderTreeD1.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(this.folderTreeD1_AfterSelect);
            this.folderTreeD1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.folderTreeD1_NodeMouseClick);
            this.folderTreeD1.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.folderTreeD1_KeyPress);
            this.folderTreeD1.MouseMove += new System.Windows.Forms.MouseEventHandler(this.folderTreeD1_MouseMove);
            // 
            // FormApplicationsSelections
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(924, 485);
            this.Controls.Add(this.splitContainer1);
            this.Controls.Add(this.buttonShowIconAnnotations);
            this.Controls.Add(this.textBoxPackageInfo);
            this.Controls.Add(this.buttonShowPackageContents);
            this.Controls.Add(this.buttonSelectAll);
            this.Controls.Add(this.checkBoxShowAllAvailableMelvenixSoftwareGroups);
            this.Controls.Add(this.SelectProductDialogDescription);
            this.Controls.Add(this.pictureBox2);
            this.Controls.Add(this.StatusLabel);
            this.Controls.Add(this.buttonClearAll);
            this.Controls.Add(this.buttonBack);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonNext);
            this.Controls.Add(this.pictureBox1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Margin = new System.Windows.Forms.Padding(4, 5, 4, 5);
            this.MaximumSize = new System.Drawing.Size(946, 1489);
            this.MinimumSize = new System.Drawing.Size(768, 523);
            this.Name = "FormApplicationsSelections";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "MELVENIX GL - Software Installer";
            this.Load += new System.EventHandler(this.treeViewProductList_Load);
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.FormApplicationsSelections_KeyDown);
            this.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.FormApplicationsSelections_KeyPress);
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox2)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.contextMenuStripApplicationsSelections.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.folderTreeD1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        private System.Windows.Forms.PictureBox pictureBox1;
        private System.Windows.Forms.Button buttonBack;
        private System.Windows.Forms.Button buttonCancel;
        private System.Windows.Forms.Label StatusLabel;
        private System.Windows.Forms.Label labelDescription;
        private System.Windows.Forms.Button buttonClearAll;
        public System.Windows.Forms.Label SelectProductDialogDescription;
        private System.Windows.Forms.ImageList imageList1;
        public FolderTreeD folderTreeD1;
        private System.Windows.Forms.Label labelApplicationsAndPackages;
        private System.Windows.Forms.PictureBox pictureBox2;
        public System.Windows.Forms.Button buttonNext;
        public System.Windows.Forms.CheckBox checkBoxShowAllAvailableMelvenixSoftwareGroups;
        private System.Windows.Forms.Button buttonSelectAll;
        public System.Windows.Forms.ListBox listBoxDescription;
        private System.Windows.Forms.Button buttonShowPackageContents;
        private System.Windows.Forms.TextBox textBoxPackageInfo;
        private System.Windows.Forms.Button buttonShowIconAnnotations;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.ContextMenuStrip contextMenuStripApplicationsSelections;
        private System.Windows.Forms.ToolStripMenuItem copyDescriptionToClipboardToolStripMenuItem;
    }
}
