namespace LordeRix
{
    partial class frmFastControl
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmFastControl));
            this.Tray = new System.Windows.Forms.NotifyIcon(this.components);
            this.contextMenuTray = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.menuTrayExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTrayUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTrayStatus = new System.Windows.Forms.ToolStripMenuItem();
            this.menuTray = new System.Windows.Forms.MenuStrip();
            this.menuTrayRoot = new System.Windows.Forms.ToolStripMenuItem();
            this.menuExit = new System.Windows.Forms.ToolStripMenuItem();
            this.menuUpdate = new System.Windows.Forms.ToolStripMenuItem();
            this.mnuPrintPng = new System.Windows.Forms.ToolStripMenuItem();
            this.pictureBox1 = new System.Windows.Forms.PictureBox();
            this.txtLog = new System.Windows.Forms.TextBox();
            this.lblProductName = new System.Windows.Forms.Label();
            this.lblVersion = new System.Windows.Forms.Label();
            this.contextMenuTray.SuspendLayout();
            this.menuTray.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
            this.SuspendLayout();
            // 
            // Tray
            // 
            this.Tray.ContextMenuStrip = this.contextMenuTray;
            this.Tray.Icon = ((System.Drawing.Icon)(resources.GetObject("Tray.Icon")));
            this.Tray.Text = "NorraTor";
            this.Tray.Visible = true;
            this.Tray.Click += new System.EventHandler(this.Tray_Click);
            this.Tray.MouseClick += new System.Windows.Forms.MouseEventHandler(this.Tray_MouseClick);
            // 
            // contextMenuTray
            // 
            this.contextMenuTray.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.contextMenuTray.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuTrayExit,
            this.menuTrayUpdate,
            this.menuTrayStatus});
            this.contextMenuTray.Name = "contextMenuTray";
            this.contextMenuTray.Size = new System.Drawing.Size(182, 70);
            // 
            // menuTrayExit
            // 
            this.menuTrayExit.Name = "menuTrayExit";
            this.menuTrayExit.Size = new System.Drawing.Size(181, 22);
            this.menuTrayExit.Text = "Ukončit";
            this.menuTrayExit.Click += new System.EventHandler(this.menuTrayExit_Click);
            // 
            // menuTrayUpdate
            // 
            this.menuTrayUpdate.Name = "menuTrayUpdate";
            this.menuTrayUpdate.Size = new System.Drawing.Size(181, 22);
            this.menuTrayUpdate.Text = "Vyhledat aktualizace";
            this.menuTrayUpdate.Click += new System.EventHandler(this.menuTrayUpdate_Click);
            // 
            // menuTrayStatus
            // 
            this.menuTrayStatus.Name = "menuTrayStatus";
            this.menuTrayStatus.Size = new System.Drawing.Size(181, 22);
            this.menuTrayStatus.Text = "Stav";
            this.menuTrayStatus.Click += new System.EventHandler(this.menuTrayStatus_Click);
            // 
            // menuTray
            // 
            this.menuTray.ImageScalingSize = new System.Drawing.Size(20, 20);
            this.menuTray.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuTrayRoot});
            this.menuTray.Location = new System.Drawing.Point(0, 0);
            this.menuTray.Name = "menuTray";
            this.menuTray.Padding = new System.Windows.Forms.Padding(4, 2, 0, 2);
            this.menuTray.Size = new System.Drawing.Size(800, 24);
            this.menuTray.TabIndex = 0;
            this.menuTray.Text = "menuStrip1";
            this.menuTray.MouseClick += new System.Windows.Forms.MouseEventHandler(this.menuTray_MouseClick);
            // 
            // menuTrayRoot
            // 
            this.menuTrayRoot.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.menuExit,
            this.menuUpdate,
            this.mnuPrintPng});
            this.menuTrayRoot.Name = "menuTrayRoot";
            this.menuTrayRoot.Size = new System.Drawing.Size(50, 20);
            this.menuTrayRoot.Text = "Menu";
            this.menuTrayRoot.Click += new System.EventHandler(this.menuTrayRoot_Click);
            // 
            // menuExit
            // 
            this.menuExit.Name = "menuExit";
            this.menuExit.Size = new System.Drawing.Size(227, 22);
            this.menuExit.Text = "Ukončit";
            this.menuExit.Click += new System.EventHandler(this.menuExit_Click);
            // 
            // menuUpdate
            // 
            this.menuUpdate.Name = "menuUpdate";
            this.menuUpdate.Size = new System.Drawing.Size(227, 22);
            this.menuUpdate.Text = "Zkontrolovat aktualizaci...";
            this.menuUpdate.Click += new System.EventHandler(this.menuUpdate_Click);
            // 
            // mnuPrintPng
            // 
            this.mnuPrintPng.Name = "mnuPrintPng";
            this.mnuPrintPng.Size = new System.Drawing.Size(227, 22);
            this.mnuPrintPng.Text = "Vytisknout PNG ze souboru...";
            this.mnuPrintPng.Click += new System.EventHandler(this.mnuPrintPng_Click);
            // 
            // pictureBox1
            // 
            this.pictureBox1.Image = global::LordeRix.Properties.Resources.DiprintIconOk64;
            this.pictureBox1.Location = new System.Drawing.Point(12, 40);
            this.pictureBox1.Name = "pictureBox1";
            this.pictureBox1.Size = new System.Drawing.Size(64, 64);
            this.pictureBox1.TabIndex = 1;
            this.pictureBox1.TabStop = false;
            // 
            // txtLog
            // 
            this.txtLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.txtLog.Location = new System.Drawing.Point(12, 125);
            this.txtLog.Multiline = true;
            this.txtLog.Name = "txtLog";
            this.txtLog.Size = new System.Drawing.Size(776, 313);
            this.txtLog.TabIndex = 2;
            // 
            // lblProductName
            // 
            this.lblProductName.AutoSize = true;
            this.lblProductName.Font = new System.Drawing.Font("Microsoft Sans Serif", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(238)));
            this.lblProductName.Location = new System.Drawing.Point(95, 40);
            this.lblProductName.Name = "lblProductName";
            this.lblProductName.Size = new System.Drawing.Size(160, 25);
            this.lblProductName.TabIndex = 3;
            this.lblProductName.Text = "NorraTor";
            this.lblProductName.Click += new System.EventHandler(this.lblProductName_Click);
            // 
            // lblVersion
            // 
            this.lblVersion.AutoSize = true;
            this.lblVersion.Location = new System.Drawing.Point(97, 75);
            this.lblVersion.Name = "lblVersion";
            this.lblVersion.Size = new System.Drawing.Size(34, 13);
            this.lblVersion.TabIndex = 4;
            this.lblVersion.Text = "Verze";
            // 
            // frmFastControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(800, 450);
            this.Controls.Add(this.lblVersion);
            this.Controls.Add(this.lblProductName);
            this.Controls.Add(this.txtLog);
            this.Controls.Add(this.pictureBox1);
            this.Controls.Add(this.menuTray);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuTray;
            this.MaximizeBox = false;
            this.Name = "frmFastControl";
            this.ShowInTaskbar = false;
            this.Text = "NorraTor";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.frmFastControl_FormClosing);
            this.Shown += new System.EventHandler(this.frmFastControl_Shown);
            this.contextMenuTray.ResumeLayout(false);
            this.menuTray.ResumeLayout(false);
            this.menuTray.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        public System.Windows.Forms.NotifyIcon Tray;
        private System.Windows.Forms.MenuStrip menuTray;
        private System.Windows.Forms.ToolStripMenuItem menuTrayRoot;
        private System.Windows.Forms.ToolStripMenuItem menuExit;
        private System.Windows.Forms.ToolStripMenuItem menuUpdate;
        private System.Windows.Forms.ContextMenuStrip contextMenuTray;
        private System.Windows.Forms.ToolStripMenuItem menuTrayExit;
        private System.Windows.Forms.ToolStripMenuItem menuTrayUpdate;
        private System.Windows.Forms.ToolStripMenuItem menuTrayStatus;
        private System.Windows.Forms.PictureBox pictureBox1;
        public System.Windows.Forms.TextBox txtLog;
        public System.Windows.Forms.Label lblVersion;
        public System.Windows.Forms.ToolStripMenuItem mnuPrintPng;
        public System.Windows.Forms.Label lblProductName;
    }
}
