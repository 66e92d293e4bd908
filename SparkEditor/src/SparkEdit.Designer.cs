namespace SparkEditor
{
    partial class SparkEdit
    {
        private System.ComponentModel.IContainer components = null;

        private ctlAddress mctlAddress;
        private System.Windows.Forms.Panel mpnlButtons;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.ToolStrip mtstSpark;
        private System.Windows.Forms.ToolStripDropDownButton btnSparkType;
        private System.Windows.Forms.ToolStripMenuItem mnuLines;
        private System.Windows.Forms.ToolStripMenuItem mnuDots;
        private System.Windows.Forms.ToolStripMenuItem mnuLinesMarkers;
        private System.Windows.Forms.ToolStripMenuItem mnuBars;
        private System.Windows.Forms.ToolStripMenuItem mnuWinLose;
        private System.Windows.Forms.ToolStripComboBox cboGenerateAs;
        private ctlBarsLines mctlBarsLines;
        private ctlWinLose mctlWinLose;
        private System.IO.FileSystemWatcher fileSystemWatcher1;
        private System.Windows.Forms.MenuStrip mnuMain;
        private System.Windows.Forms.ToolStripMenuItem mnuItmSettings;
        private System.Windows.Forms.ToolStripMenuItem standardToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem languageToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem licenseToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem exportToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem helpfileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem englishToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem germanToolStripMenuItem;
        private ctlPreview mctlPreview;
        private System.Windows.Forms.ToolStripMenuItem previewStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuPie;
        private ctlPie mctlPie;
        private System.Windows.Forms.ToolStripMenuItem saveImageToolStripMenuItem;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator4;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator3;
        private System.Windows.Forms.ToolStripSeparator toolStripSeparator5;
        private System.Windows.Forms.ToolStripMenuItem InputValidationtoolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem mnuHorBar;
        private System.Windows.Forms.ToolStripMenuItem mnuHorBarFilled;
        private System.Windows.Forms.ToolStripMenuItem mnuHorBarOutline;
        private System.Windows.Forms.ToolStripMenuItem mnuBarsNormal;
        private System.Windows.Forms.ToolStripMenuItem mnuBarsNarrow;
        private System.Windows.Forms.ToolStripMenuItem mnuBarsOutline;
        private System.Windows.Forms.ToolStripMenuItem mnuBarsNarrowOutline;

        /// <summary>
        /// Releases the used resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SparkEdit));
            this.mpnlButtons = new System.Windows.Forms.Panel();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.mtstSpark = new System.Windows.Forms.ToolStrip();
            this.btnSparkType = new System.Windows.Forms.ToolStripDropDownButton();
            this.mnuBars = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuBarsNormal = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuBarsNarrow = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuBarsOutline = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuBarsNarrowOutline = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLines = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuDots = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuLinesMarkers = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuWinLose = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPie = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHorBar = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHorBarFilled = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuHorBarOutline = new System.Windows.Forms.ToolStripMenuItem();
            this.cboGenerateAs = new System.Windows.Forms.ToolStripComboBox();
            this.fileSystemWatcher1 = new System.IO.FileSystemWatcher();
            this.mnuMain = new System.Windows.Forms.MenuStrip();
            this.mnuItmSettings = new System.Windows.Forms.ToolStripMenuItem();
            this.previewStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
            this.standardToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
            this.languageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.englishToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.germanToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator4 = new System.Windows.Forms.ToolStripSeparator();
            this.licenseToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator3 = new System.Windows.Forms.ToolStripSeparator();
            this.exportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveImageToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripSeparator5 = new System.Windows.Forms.ToolStripSeparator();
            this.InputValidationtoolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.helpfileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.mctlPie = new ctlPie();
            this.mctlWinLose = new ctlWinLose();
            this.mctlBarsLines = new ctlBarsLines();
            this.mctlAddress = new ctlAddress();
            this.mctlPreview = new ctlPreview();
            this.mpnlButtons.SuspendLayout();
            this.mtstSpark.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).BeginInit();
            this.mnuMain.SuspendLayout();
            this.SuspendLayout();
            // 
            // mpnlButtons
            // 
            this.mpnlButtons.BackColor = System.Drawing.SystemColors.Control;
            this.mpnlButtons.Controls.Add(this.btnOK);
            this.mpnlButtons.Controls.Add(this.btnCancel);
            this.mpnlButtons.Controls.Add(this.btnApply);
            this.mpnlButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.mpnlButtons.Location = new System.Drawing.Point(0, 436);
            this.mpnlButtons.Name = "mpnlButtons";
            this.mpnlButtons.Size = new System.Drawing.Size(231, 27);
            this.mpnlButtons.TabIndex = 3;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.Location = new System.Drawing.Point(155, 4);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(77, 22);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(78, 4);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(77, 22);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnApply
            // 
            this.btnApply.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnApply.Location = new System.Drawing.Point(1, 4);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(77, 22);
            this.btnApply.TabIndex = 2;
            this.btnApply.Text = "Übernehmen";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // mtstSpark
            // 
            this.mtstSpark.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.mtstSpark.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.btnSparkType,
            this.cboGenerateAs});
            this.mtstSpark.Location = new System.Drawing.Point(0, 24);
            this.mtstSpark.Name = "mtstSpark";
            this.mtstSpark.Padding = new System.Windows.Forms.Padding(3, 0, 1, 0);
            this.mtstSpark.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mtstSpark.Size = new System.Drawing.Size(231, 28);
            this.mtstSpark.TabIndex = 0;
            this.mtstSpark.Text = "toolStrip1";
            // 
            // btnSparkType
            // 
            this.btnSparkType.BackColor = System.Drawing.SystemColors.Control;
            this.btnSparkType.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.btnSparkType.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuBars,
            this.mnuLines,
            this.mnuDots,
            this.mnuLinesMarkers,
            this.mnuWinLose,
            this.mnuPie,
            this.mnuHorBar});
            this.btnSparkType.Image = ((System.Drawing.Image)(resources.GetObject("btnSparkType.Image")));
            this.btnSparkType.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.btnSparkType.Name = "btnSparkType";
            this.btnSparkType.Size = new System.Drawing.Size(88, 25);
            this.btnSparkType.Click += new System.EventHandler(this.btnSparkType_Click);
            // 
            // mnuBars
            // 
            this.mnuBars.BackColor = System.Drawing.Color.White;
            this.mnuBars.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuBarsNormal,
            this.mnuBarsNarrow,
            this.mnuBarsOutline,
            this.mnuBarsNarrowOutline});
            this.mnuBars.Image = ((System.Drawing.Image)(resources.GetObject("mnuBars.Image")));
            this.mnuBars.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuBars.Name = "mnuBars";
            this.mnuBars.Size = new System.Drawing.Size(218, 28);
            this.mnuBars.Text = "bars";
            // 
            // mnuBarsNormal
            // 
            this.mnuBarsNormal.Checked = true;
            this.mnuBarsNormal.CheckState = System.Windows.Forms.CheckState.Checked;
            this.mnuBarsNormal.Image = ((System.Drawing.Image)(resources.GetObject("mnuBarsNormal.Image")));
            this.mnuBarsNormal.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuBarsNormal.Name = "mnuBarsNormal";
            this.mnuBarsNormal.Size = new System.Drawing.Size(211, 28);
            this.mnuBarsNormal.Text = "normal";
            // 
            // mnuBarsNarrow
            // 
            this.mnuBarsNarrow.Image = ((System.Drawing.Image)(resources.GetObject("mnuBarsNarrow.Image")));
            this.mnuBarsNarrow.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuBarsNarrow.Name = "mnuBarsNarrow";
            this.mnuBarsNarrow.Size = new System.Drawing.Size(211, 28);
            this.mnuBarsNarrow.Text = "narrow";
            // 
            // mnuBarsOutline
            // 
            this.mnuBarsOutline.Image = ((System.Drawing.Image)(resources.GetObject("mnuBarsOutline.Image")));
            this.mnuBarsOutline.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuBarsOutline.Name = "mnuBarsOutline";
            this.mnuBarsOutline.Size = new System.Drawing.Size(211, 28);
            this.mnuBarsOutline.Text = "normal outline";
            // 
            // mnuBarsNarrowOutline
            // 
            this.mnuBarsNarrowOutline.Image = ((System.Drawing.Image)(resources.GetObject("mnuBarsNarrowOutline.Image")));
            this.mnuBarsNarrowOutline.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuBarsNarrowOutline.Name = "mnuBarsNarrowOutline";
            this.mnuBarsNarrowOutline.Size = new System.Drawing.Size(211, 28);
            this.mnuBarsNarrowOutline.Text = "narrow outline";
            // 
            // mnuLines
            // 
            this.mnuLines.BackColor = System.Drawing.Color.White;
            this.mnuLines.Image = ((System.Drawing.Image)(resources.GetObject("mnuLines.Image")));
            this.mnuLines.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLines.Name = "mnuLines";
            this.mnuLines.Size = new System.Drawing.Size(218, 28);
            this.mnuLines.Text = "lines";
            // 
            // mnuDots
            // 
            this.mnuDots.BackColor = System.Drawing.Color.White;
            this.mnuDots.Image = ((System.Drawing.Image)(resources.GetObject("mnuDots.Image")));
            this.mnuDots.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuDots.Name = "mnuDots";
            this.mnuDots.Size = new System.Drawing.Size(218, 28);
            this.mnuDots.Text = "dots";
            // 
            // mnuLinesMarkers
            // 
            this.mnuLinesMarkers.BackColor = System.Drawing.Color.White;
            this.mnuLinesMarkers.Image = ((System.Drawing.Image)(resources.GetObject("mnuLinesMarkers.Image")));
            this.mnuLinesMarkers.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuLinesMarkers.Name = "mnuLinesMarkers";
            this.mnuLinesMarkers.Size = new System.Drawing.Size(218, 28);
            this.mnuLinesMarkers.Text = "lines with markers";
            // 
            // mnuWinLose
            // 
            this.mnuWinLose.BackColor = System.Drawing.Color.White;
            this.mnuWinLose.Image = ((System.Drawing.Image)(resources.GetObject("mnuWinLose.Image")));
            this.mnuWinLose.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuWinLose.Name = "mnuWinLose";
            this.mnuWinLose.Size = new System.Drawing.Size(218, 28);
            this.mnuWinLose.Text = "winner/loser";
            // 
            // mnuPie
            // 
            this.mnuPie.BackColor = System.Drawing.Color.White;
            this.mnuPie.Image = ((System.Drawing.Image)(resources.GetObject("mnuPie.Image")));
            this.mnuPie.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuPie.Name = "mnuPie";
            this.mnuPie.Size = new System.Drawing.Size(218, 28);
            this.mnuPie.Text = "pie";
            // 
            // mnuHorBar
            // 
            this.mnuHorBar.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuHorBarFilled,
            this.mnuHorBarOutline});
            this.mnuHorBar.Image = ((System.Drawing.Image)(resources.GetObject("mnuHorBar.Image")));
            this.mnuHorBar.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuHorBar.Name = "mnuHorBar";
            this.mnuHorBar.Size = new System.Drawing.Size(218, 28);
            this.mnuHorBar.Text = "horizontal bars";
            // 
            // mnuHorBarFilled
            // 
            this.mnuHorBarFilled.Image = ((System.Drawing.Image)(resources.GetObject("mnuHorBarFilled.Image")));
            this.mnuHorBarFilled.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuHorBarFilled.Name = "mnuHorBarFilled";
            this.mnuHorBarFilled.Size = new System.Drawing.Size(165, 28);
            this.mnuHorBarFilled.Text = "filled";
            this.mnuHorBarFilled.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // mnuHorBarOutline
            // 
            this.mnuHorBarOutline.Image = ((System.Drawing.Image)(resources.GetObject("mnuHorBarOutline.Image")));
            this.mnuHorBarOutline.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
            this.mnuHorBarOutline.Name = "mnuHorBarOutline";
            this.mnuHorBarOutline.Size = new System.Drawing.Size(165, 28);
            this.mnuHorBarOutline.Text = "outline";
            // 
            // cboGenerateAs
            // 
            this.cboGenerateAs.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.cboGenerateAs.DropDownWidth = 80;
            this.cboGenerateAs.Items.AddRange(new object[] {
            "Text",
            "Image",
            "Formula"});
            this.cboGenerateAs.Margin = new System.Windows.Forms.Padding(1, 0, 2, 0);
            this.cboGenerateAs.Name = "cboGenerateAs";
            this.cboGenerateAs.Size = new System.Drawing.Size(125, 21);
            this.cboGenerateAs.SelectedIndexChanged += new System.EventHandler(this.cboGenerateAs_SelectedIndexChanged);
            // 
            // fileSystemWatcher1
            // 
            this.fileSystemWatcher1.EnableRaisingEvents = true;
            this.fileSystemWatcher1.SynchronizingObject = this;
            // 
            // mnuMain
            // 
            this.mnuMain.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.mnuItmSettings,
            this.helpToolStripMenuItem});
            this.mnuMain.Location = new System.Drawing.Point(0, 0);
            this.mnuMain.Name = "mnuMain";
            this.mnuMain.Padding = new System.Windows.Forms.Padding(2, 2, 0, 2);
            this.mnuMain.RenderMode = System.Windows.Forms.ToolStripRenderMode.System;
            this.mnuMain.Size = new System.Drawing.Size(231, 24);
            this.mnuMain.TabIndex = 5;
            this.mnuMain.Text = "menuStrip1";
            // 
            // mnuItmSettings
            // 
            this.mnuItmSettings.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.mnuItmSettings.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.previewStripMenuItem,
            this.toolStripSeparator1,
            this.standardToolStripMenuItem,
            this.saveToolStripMenuItem,
            this.toolStripSeparator2,
            this.languageToolStripMenuItem,
            this.toolStripSeparator4,
            this.licenseToolStripMenuItem,
            this.toolStripSeparator3,
            this.exportToolStripMenuItem,
            this.saveImageToolStripMenuItem,
            this.toolStripSeparator5,
            this.InputValidationtoolStripMenuItem});
            this.mnuItmSettings.Name = "mnuItmSettings";
            this.mnuItmSettings.Size = new System.Drawing.Size(58, 20);
            this.mnuItmSettings.Text = "Settings";
            // 
            // previewStripMenuItem
            // 
            this.previewStripMenuItem.Checked = true;
            this.previewStripMenuItem.CheckOnClick = true;
            this.previewStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.previewStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.previewStripMenuItem.Name = "previewStripMenuItem";
            this.previewStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.previewStripMenuItem.Text = "Preview";
            // 
            // toolStripSeparator1
            // 
            this.toolStripSeparator1.Name = "toolStripSeparator1";
            this.toolStripSeparator1.Size = new System.Drawing.Size(143, 6);
            // 
            // standardToolStripMenuItem
            // 
            this.standardToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.standardToolStripMenuItem.Name = "standardToolStripMenuItem";
            this.standardToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.standardToolStripMenuItem.Text = "Standard";
            this.standardToolStripMenuItem.Click += new System.EventHandler(this.standardToolStripMenuItem_Click);
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Checked = true;
            this.saveToolStripMenuItem.CheckOnClick = true;
            this.saveToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.saveToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.saveToolStripMenuItem.Text = "Save";
            // 
            // toolStripSeparator2
            // 
            this.toolStripSeparator2.Name = "toolStripSeparator2";
            this.toolStripSeparator2.Size = new System.Drawing.Size(143, 6);
            // 
            // languageToolStripMenuItem
            // 
            this.languageToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.languageToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.englishToolStripMenuItem,
            this.germanToolStripMenuItem});
            this.languageToolStripMenuItem.Name = "languageToolStripMenuItem";
            this.languageToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.languageToolStripMenuItem.Text = "Language";
            // 
            // englishToolStripMenuItem
            // 
            this.englishToolStripMenuItem.Checked = true;
            this.englishToolStripMenuItem.CheckOnClick = true;
            this.englishToolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.englishToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.englishToolStripMenuItem.Name = "englishToolStripMenuItem";
            this.englishToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.englishToolStripMenuItem.Text = "English";
            this.englishToolStripMenuItem.Click += new System.EventHandler(this.englishToolStripMenuItem_Click);
            // 
            // germanToolStripMenuItem
            // 
            this.germanToolStripMenuItem.CheckOnClick = true;
            this.germanToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.germanToolStripMenuItem.Name = "germanToolStripMenuItem";
            this.germanToolStripMenuItem.Size = new System.Drawing.Size(111, 22);
            this.germanToolStripMenuItem.Text = "German";
            this.germanToolStripMenuItem.Click += new System.EventHandler(this.germanToolStripMenuItem_Click);
            // 
            // toolStripSeparator4
            // 
            this.toolStripSeparator4.Name = "toolStripSeparator4";
            this.toolStripSeparator4.Size = new System.Drawing.Size(143, 6);
            // 
            // licenseToolStripMenuItem
            // 
            this.licenseToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.licenseToolStripMenuItem.Name = "licenseToolStripMenuItem";
            this.licenseToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.licenseToolStripMenuItem.Text = "License";
            this.licenseToolStripMenuItem.Click += new System.EventHandler(this.licenseToolStripMenuItem_Click);
            // 
            // toolStripSeparator3
            // 
            this.toolStripSeparator3.Name = "toolStripSeparator3";
            this.toolStripSeparator3.Size = new System.Drawing.Size(143, 6);
            // 
            // exportToolStripMenuItem
            // 
            this.exportToolStripMenuItem.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.exportToolStripMenuItem.Name = "exportToolStripMenuItem";
            this.exportToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.exportToolStripMenuItem.Text = "Export";
            this.exportToolStripMenuItem.Click += new System.EventHandler(this.exportToolStripMenuItem_Click);
            // 
            // saveImageToolStripMenuItem
            // 
            this.saveImageToolStripMenuItem.Name = "saveImageToolStripMenuItem";
            this.saveImageToolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.saveImageToolStripMenuItem.Text = "SaveImage";
            this.saveImageToolStripMenuItem.Click += new System.EventHandler(this.saveImageToolStripMenuItem_Click);
            // 
            // toolStripSeparator5
            // 
            this.toolStripSeparator5.Name = "toolStripSeparator5";
            this.toolStripSeparator5.Size = new System.Drawing.Size(143, 6);
            // 
            // InputValidationtoolStripMenuItem
            // 
            this.InputValidationtoolStripMenuItem.Checked = true;
            this.InputValidationtoolStripMenuItem.CheckState = System.Windows.Forms.CheckState.Checked;
            this.InputValidationtoolStripMenuItem.Name = "InputValidationtoolStripMenuItem";
            this.InputValidationtoolStripMenuItem.Size = new System.Drawing.Size(146, 22);
            this.InputValidationtoolStripMenuItem.Text = "InputValidation";
            this.InputValidationtoolStripMenuItem.Click += new System.EventHandler(this.InputValidationtoolStripMenuItem_Click);
            // 
            // helpToolStripMenuItem
            // 
            this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.helpfileToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
            this.helpToolStripMenuItem.Size = new System.Drawing.Size(40, 20);
            this.helpToolStripMenuItem.Text = "Help";
            // 
            // helpfileToolStripMenuItem
            // 
            this.helpfileToolStripMenuItem.Name = "helpfileToolStripMenuItem";
            this.helpfileToolStripMenuItem.Size = new System.Drawing.Size(109, 22);
            this.helpfileToolStripMenuItem.Text = "Helpfile";
            this.helpfileToolStripMenuItem.Click += new System.EventHandler(this.helpfileToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(109, 22);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // mctlPie
            // 
            this.mctlPie.BackColor = System.Drawing.SystemColors.Control;
            this.mctlPie.Dock = System.Windows.Forms.DockStyle.Top;
            this.mctlPie.Location = new System.Drawing.Point(0, 405);
            this.mctlPie.Name = "mctlPie";
            this.mctlPie.Size = new System.Drawing.Size(231, 21);
            this.mctlPie.TabIndex = 7;
            this.mctlPie.Visible = false;
            // 
            // mctlWinLose
            // 
            this.mctlWinLose.BackColor = System.Drawing.SystemColors.Control;
            this.mctlWinLose.Dock = System.Windows.Forms.DockStyle.Top;
            this.mctlWinLose.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.mctlWinLose.Location = new System.Drawing.Point(0, 364);
            this.mctlWinLose.Name = "mctlWinLose";
            this.mctlWinLose.Size = new System.Drawing.Size(231, 41);
            this.mctlWinLose.TabIndex = 4;
            this.mctlWinLose.Visible = false;
            // 
            // mctlBarsLines
            // 
            this.mctlBarsLines.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.mctlBarsLines.BackColor = System.Drawing.SystemColors.Control;
            this.mctlBarsLines.Dock = System.Windows.Forms.DockStyle.Top;
            this.mctlBarsLines.Location = new System.Drawing.Point(0, 185);
            this.mctlBarsLines.Margin = new System.Windows.Forms.Padding(0);
            this.mctlBarsLines.Name = "mctlBarsLines";
            this.mctlBarsLines.ShowCtlsColPos_Values = true;
            this.mctlBarsLines.ShowCtlStdDev = true;
            this.mctlBarsLines.Size = new System.Drawing.Size(231, 179);
            this.mctlBarsLines.TabIndex = 2;
            // 
            // mctlAddress
            // 
            this.mctlAddress.Dock = System.Windows.Forms.DockStyle.Top;
            this.mctlAddress.Location = new System.Drawing.Point(0, 86);
            this.mctlAddress.Name = "mctlAddress";
            this.mctlAddress.ShowWidth = true;
            this.mctlAddress.Size = new System.Drawing.Size(231, 99);
            this.mctlAddress.TabIndex = 1;
            // 
            // mctlPreview
            // 
            this.mctlPreview.BackColor = System.Drawing.SystemColors.Control;
            this.mctlPreview.Dock = System.Windows.Forms.DockStyle.Top;
            this.mctlPreview.Location = new System.Drawing.Point(0, 52);
            this.mctlPreview.Margin = new System.Windows.Forms.Padding(0);
            this.mctlPreview.Name = "mctlPreview";
            this.mctlPreview.Size = new System.Drawing.Size(231, 34);
            this.mctlPreview.TabIndex = 6;
            // 
            // SparkEdit
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(231, 463);
            this.Controls.Add(this.mctlPie);
            this.Controls.Add(this.mctlWinLose);
            this.Controls.Add(this.mctlBarsLines);
            this.Controls.Add(this.mctlAddress);
            this.Controls.Add(this.mctlPreview);
            this.Controls.Add(this.mtstSpark);
            this.Controls.Add(this.mnuMain);
            this.Controls.Add(this.mpnlButtons);
            this.DoubleBuffered = true;
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SparkEdit";
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "SparkMaker";
            this.mpnlButtons.ResumeLayout(false);
            this.mtstSpark.ResumeLayout(false);
            this.mtstSpark.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.fileSystemWatcher1)).EndInit();
            this.mnuMain.ResumeLayout(false);
            this.mnuMain.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
