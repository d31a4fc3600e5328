namespace Quanedex
{
    public sealed partial class Config
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.TabControl tabcontrol;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.ImageList imagelist;
        private System.Windows.Forms.TabPage tabNetwork;
        private System.Windows.Forms.TabPage tabDb;
        private System.Windows.Forms.TabPage tabMain;
        private System.Windows.Forms.GroupBox groupbox1;
        private System.Windows.Forms.Button btnTestCon;
        private System.Windows.Forms.TextBox proxypwd;
        private System.Windows.Forms.TextBox proxyuser;
        private System.Windows.Forms.TextBox proxyport;
        private System.Windows.Forms.TextBox proxyserver;
        private System.Windows.Forms.ComboBox proxytype;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label09;
        private System.Windows.Forms.Label label08;
        private System.Windows.Forms.CheckBox defmodule;
        private System.Windows.Forms.CheckBox NotificationCenterWindow;
        private System.Windows.Forms.TabPage tabSys;
        private System.Windows.Forms.TextBox dbdir;
        private System.Windows.Forms.Label label03;
        private System.Windows.Forms.CheckBox newsdlg;
        private System.Windows.Forms.CheckBox tipdlg;
        private System.Windows.Forms.TextBox contimeout;
        private System.Windows.Forms.Label label06;
        private System.Windows.Forms.Button btnCompressDb;
        private System.Windows.Forms.Button btnDbdir;
        private System.Windows.Forms.Button btnMoveDb;
        private System.Windows.Forms.Button btnResetDb;
        private System.Windows.Forms.Label label02;
        private System.Windows.Forms.ToolTip tooltip;
        private System.Windows.Forms.Label label07;
        private System.Windows.Forms.CheckBox tooltips;
        private System.Windows.Forms.Label label01;
        private System.Windows.Forms.Button btnColor;
        private System.Windows.Forms.Button btnDefcolor;
        private System.Windows.Forms.Label label05;
        private System.Windows.Forms.ComboBox cmbUpdateCheckInterval;
        private System.Windows.Forms.Button btnSetAccessCtrl;
        private System.Windows.Forms.TabPage tabKey;
        private System.Windows.Forms.TextBox customerLoginName;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Label label14;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.CheckBox backupdlg;
        private System.Windows.Forms.CheckBox chkReceiveGkvMessages;
        private System.Windows.Forms.RadioButton DbTypeServer;
        private System.Windows.Forms.RadioButton DbTypeEmbedded;
        private System.Windows.Forms.TextBox DbServerName;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox DbUserPwd;
        private System.Windows.Forms.Label LblDbUserPwd;
        private System.Windows.Forms.TextBox DbUserName;
        private System.Windows.Forms.Label LblDbUserName;
        private System.Windows.Forms.CheckBox chkAlwaysUseItskKomServer;
        private System.Windows.Forms.CheckBox chkGetELStAM;
        private System.Windows.Forms.CheckBox chkAllowLockedDbBackup;
        private System.Windows.Forms.CheckBox chkResetReportPreviewWindow;
        private System.Windows.Forms.CheckBox chkDaoFuckYou;
        private System.Windows.Forms.TabControl tcDbType;
        private System.Windows.Forms.TabPage tpFirebird;
        private System.Windows.Forms.TabPage tpSqlServer;
        private System.Windows.Forms.TextBox txtSqlServerDb;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.RadioButton rbtnSqlServerNetwork;
        private System.Windows.Forms.Button btnSearchSqlServerDbPath;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtSqlServerPwd;
        private System.Windows.Forms.TextBox txtSqlServerDbPath;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.RadioButton rbtnSqlServerLocalDb;
        private System.Windows.Forms.TextBox txtSqlServerUid;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.TextBox txtSqlServerServer;
        private System.Windows.Forms.CheckBox chkAllowBackgroundComm;
        private System.Windows.Forms.CheckBox chkTaskCompatibility;
        private System.Windows.Forms.Label label9;
        private System.Windows.Forms.ComboBox cmbNewsCheckInterval;
        private System.Windows.Forms.ComboBox DbAliases;
        private System.Windows.Forms.Label lbl_uiScaleX;
        private System.Windows.Forms.Label label18;
        private Fusionbird.FusionToolkit.FusionTrackBar.FusionTrackBar track_uiScaleX;
        private System.Windows.Forms.Label lbl_uiScaleY;
        private System.Windows.Forms.Label label22;
        private Fusionbird.FusionToolkit.FusionTrackBar.FusionTrackBar track_uiScaleY;
        private System.Windows.Forms.CheckBox checkBoxHinweisAnzeigen;
        private System.Windows.Forms.Button btnActivateLicense;
        private System.Windows.Forms.Button btnLogin;
        private System.Windows.Forms.TextBox MachineHardwareId;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.CheckBox chkSendUsingHttp;
        private System.Windows.Forms.CheckBox chkSkipCertificateValidation;
        private System.Windows.Forms.CheckBox chkUseComputerName;
        private System.Windows.Forms.Button DiagnosedatenButton;
        private System.Windows.Forms.CheckBox chkManagePrinterSettings;
        private System.Windows.Forms.Label lblDiagnosticsInfo;
        private System.Windows.Forms.CheckBox chkDbOptimize;
        private System.Windows.Forms.Button btnDeleteCertExceptions;
        private System.Windows.Forms.CheckBox chkCertAskForException;

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Config));
            this.btnCancel = new System.Windows.Forms.Button();
            this.imagelist = new System.Windows.Forms.ImageList(this.components);
            this.tabNetwork = new System.Windows.Forms.TabPage();
            this.chkSkipCertificateValidation = new System.Windows.Forms.CheckBox();
            this.chkTaskCompatibility = new System.Windows.Forms.CheckBox();
            this.label9 = new System.Windows.Forms.Label();
            this.cmbNewsCheckInterval = new System.Windows.Forms.ComboBox();
            this.contimeout = new System.Windows.Forms.TextBox();
            this.label07 = new System.Windows.Forms.Label();
            this.label05 = new System.Windows.Forms.Label();
            this.label06 = new System.Windows.Forms.Label();
            this.cmbUpdateCheckInterval = new System.Windows.Forms.ComboBox();
            this.groupbox1 = new System.Windows.Forms.GroupBox();
            this.btnTestCon = new System.Windows.Forms.Button();
            this.proxypwd = new System.Windows.Forms.TextBox();
            this.proxyuser = new System.Windows.Forms.TextBox();
            this.proxyport = new System.Windows.Forms.TextBox();
            this.proxyserver = new System.Windows.Forms.TextBox();
            this.proxytype = new System.Windows.Forms.ComboBox();
            this.label12 = new System.Windows.Forms.Label();
            this.label11 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label09 = new System.Windows.Forms.Label();
            this.label08 = new System.Windows.Forms.Label();
            this.tabDb = new System.Windows.Forms.TabPage();
            this.chkDbOptimize = new System.Windows.Forms.CheckBox();
            this.tcDbType = new System.Windows.Forms.TabControl();
            this.tpFirebird = new System.Windows.Forms.TabPage();
            this.DbAliases = new System.Windows.Forms.ComboBox();
            this.DbTypeServer = new System.Windows.Forms.RadioButton();
            this.btnDbdir = new System.Windows.Forms.Button();
            this.label03 = new System.Windows.Forms.Label();
            this.DbUserPwd = new System.Windows.Forms.TextBox();
            this.dbdir = new System.Windows.Forms.TextBox();
            this.LblDbUserPwd = new System.Windows.Forms.Label();
            this.DbTypeEmbedded = new System.Windows.Forms.RadioButton();
            this.DbUserName = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.LblDbUserName = new System.Windows.Forms.Label();
            this.DbServerName = new System.Windows.Forms.TextBox();
            this.tpSqlServer = new System.Windows.Forms.TabPage();
            this.txtSqlServerDb = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.rbtnSqlServerNetwork = new System.Windows.Forms.RadioButton();
            this.btnSearchSqlServerDbPath = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.txtSqlServerPwd = new System.Windows.Forms.TextBox();
            this.txtSqlServerDbPath = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.rbtnSqlServerLocalDb = new System.Windows.Forms.RadioButton();
            this.txtSqlServerUid = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.label7 = new System.Windows.Forms.Label();
            this.txtSqlServerServer = new System.Windows.Forms.TextBox();
            this.chkDaoFuckYou = new System.Windows.Forms.CheckBox();
            this.chkAllowLockedDbBackup = new System.Windows.Forms.CheckBox();
            this.label01 = new System.Windows.Forms.Label();
            this.label02 = new System.Windows.Forms.Label();
            this.btnCompressDb = new System.Windows.Forms.Button();
            this.btnResetDb = new System.Windows.Forms.Button();
            this.btnMoveDb = new System.Windows.Forms.Button();
            this.tabMain = new System.Windows.Forms.TabPage();
            this.chkManagePrinterSettings = new System.Windows.Forms.CheckBox();
            this.chkSendUsingHttp = new System.Windows.Forms.CheckBox();
            this.checkBoxHinweisAnzeigen = new System.Windows.Forms.CheckBox();
            this.btnColor = new System.Windows.Forms.Button();
            this.lbl_uiScaleY = new System.Windows.Forms.Label();
            this.label22 = new System.Windows.Forms.Label();
            this.track_uiScaleY = new Fusionbird.FusionToolkit.FusionTrackBar.FusionTrackBar();
            this.lbl_uiScaleX = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.track_uiScaleX = new Fusionbird.FusionToolkit.FusionTrackBar.FusionTrackBar();
            this.chkAllowBackgroundComm = new System.Windows.Forms.CheckBox();
            this.chkResetReportPreviewWindow = new System.Windows.Forms.CheckBox();
            this.chkAlwaysUseItskKomServer = new System.Windows.Forms.CheckBox();
            this.chkGetELStAM = new System.Windows.Forms.CheckBox();
            this.chkReceiveGkvMessages = new System.Windows.Forms.CheckBox();
            this.btnDefcolor = new System.Windows.Forms.Button();
            this.btnSetAccessCtrl = new System.Windows.Forms.Button();
            this.backupdlg = new System.Windows.Forms.CheckBox();
            this.newsdlg = new System.Windows.Forms.CheckBox();
            this.tipdlg = new System.Windows.Forms.CheckBox();
            this.defmodule = new System.Windows.Forms.CheckBox();
            this.tooltips = new System.Windows.Forms.CheckBox();
            this.NotificationCenterWindow = new System.Windows.Forms.CheckBox();
            this.tabcontrol = new System.Windows.Forms.TabControl();
            this.tabSys = new System.Windows.Forms.TabPage();
            this.lblDiagnosticsInfo = new System.Windows.Forms.Label();
            this.DiagnosedatenButton = new System.Windows.Forms.Button();
            this.label14 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.tabKey = new System.Windows.Forms.TabPage();
            this.chkUseComputerName = new System.Windows.Forms.CheckBox();
            this.MachineHardwareId = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.btnActivateLicense = new System.Windows.Forms.Button();
            this.btnLogin = new System.Windows.Forms.Button();
            this.label20 = new System.Windows.Forms.Label();
            this.customerLoginName = new System.Windows.Forms.TextBox();
            this.label17 = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnApply = new System.Windows.Forms.Button();
            this.tooltip = new System.Windows.Forms.ToolTip(this.components);
            this.chkCertAskForException = new System.Windows.Forms.CheckBox();
            this.btnDeleteCertExceptions = new System.Windows.Forms.Button();
            this.tabNetwork.SuspendLayout();
            this.groupbox1.SuspendLayout();
            this.tabDb.SuspendLayout();
            this.tcDbType.SuspendLayout();
            this.tpFirebird.SuspendLayout();
            this.tpSqlServer.SuspendLayout();
            this.tabMain.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.track_uiScaleY)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.track_uiScaleX)).BeginInit();
            this.tabcontrol.SuspendLayout();
            this.tabSys.SuspendLayout();
            this.tabKey.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnCancel
            // 
            this.btnCancel.BackColor = System.Drawing.SystemColors.Control;
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(312, 421);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(168, 24);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Abbrechen";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // imagelist
            // 
            this.imagelist.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imagelist.ImageStream")));
            this.imagelist.TransparentColor = System.Drawing.Color.Transparent;
            this.imagelist.Images.SetKeyName(0, "Fenster");
            this.imagelist.Images.SetKeyName(1, "Datenbank");
            this.imagelist.Images.SetKeyName(2, "Netzwerk");
            this.imagelist.Images.SetKeyName(3, "Info");
            this.imagelist.Images.SetKeyName(4, "Schloss");
            // 
            // tabNetwork
            // 
            this.tabNetwork.Controls.Add(this.btnDeleteCertExceptions);
            this.tabNetwork.Controls.Add(this.chkCertAskForException);
            this.tabNetwork.Controls.Add(this.chkSkipCertificateValidation);
            this.tabNetwork.Controls.Add(this.chkTaskCompatibility);
            this.tabNetwork.Controls.Add(this.label9);
            this.tabNetwork.Controls.Add(this.cmbNewsCheckInterval);
            this.tabNetwork.Controls.Add(this.contimeout);
            this.tabNetwork.Controls.Add(this.label07);
            this.tabNetwork.Controls.Add(this.label05);
            this.tabNetwork.Controls.Add(this.label06);
            this.tabNetwork.Controls.Add(this.cmbUpdateCheckInterval);
            this.tabNetwork.Controls.Add(this.groupbox1);
            this.tabNetwork.ImageIndex = 2;
            this.tabNetwork.Location = new System.Drawing.Point(4, 52);
            this.tabNetwork.Name = "tabNetwork";
            this.tabNetwork.Size = new System.Drawing.Size(640, 336);
            this.tabNetwork.TabIndex = 3;
            this.tabNetwork.Text = "Netzwerk";
            this.tabNetwork.UseVisualStyleBackColor = true;
            // 
            // chkSkipCertificateValidation
            // 
            this.chkSkipCertificateValidation.AutoSize = true;
            this.chkSkipCertificateValidation.Location = new System.Drawing.Point(16, 298);
            this.chkSkipCertificateValidation.Name = "chkSkipCertificateValidation";
            this.chkSkipCertificateValidation.Size = new System.Drawing.Size(176, 17);
            this.chkSkipCertificateValidation.TabIndex = 5;
            this.chkSkipCertificateValidation.Text = "SSL-Zertifikate nicht überprüfen";
            this.chkSkipCertificateValidation.UseVisualStyleBackColor = true;
            // 
            // chkTaskCompatibility
            // 
            this.chkTaskCompatibility.AutoSize = true;
            this.chkTaskCompatibility.Location = new System.Drawing.Point(16, 12);
            this.chkTaskCompatibility.Name = "chkTaskCompatibility";
            this.chkTaskCompatibility.Size = new System.Drawing.Size(364, 17);
            this.chkTaskCompatibility.TabIndex = 1;
            this.chkTaskCompatibility.Text = "Kompatibilitäts-Modus (verwendet nicht die Windows Aufgabenplanung)";
            this.chkTaskCompatibility.UseVisualStyleBackColor = true;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new System.Drawing.Point(278, 40);
            this.label9.Name = "label9";
            this.label9.Size = new System.Drawing.Size(147, 13);
            this.label9.TabIndex = 4;
            this.label9.Text = "Auf neue Nachrichten prüfen:";
            this.tooltip.SetToolTip(this.label9, resources.GetString("label9.ToolTip"));
            // 
            // cmbNewsCheckInterval
            // 
            this.cmbNewsCheckInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbNewsCheckInterval.Items.AddRange(new object[] {
            "manuell",
            "monatlich",
            "wöchentlich",
            "täglich",
            "stündlich",
            "benutzerdefiniert"});
            this.cmbNewsCheckInterval.Location = new System.Drawing.Point(431, 35);
            this.cmbNewsCheckInterval.Name = "cmbNewsCheckInterval";
            this.cmbNewsCheckInterval.Size = new System.Drawing.Size(96, 21);
            this.cmbNewsCheckInterval.TabIndex = 3;
            // 
            // contimeout
            // 
            this.contimeout.Location = new System.Drawing.Point(157, 62);
            this.contimeout.MaxLength = 2;
            this.contimeout.Name = "contimeout";
            this.contimeout.Size = new System.Drawing.Size(24, 20);
            this.contimeout.TabIndex = 4;
            // 
            // label07
            // 
            this.label07.Location = new System.Drawing.Point(187, 65);
            this.label07.Name = "label07";
            this.label07.Size = new System.Drawing.Size(64, 16);
            this.label07.TabIndex = 0;
            this.label07.Text = "Sekunden";
            // 
            // label05
            // 
            this.label05.AutoSize = true;
            this.label05.Location = new System.Drawing.Point(13, 39);
            this.label05.Name = "label05";
            this.label05.Size = new System.Drawing.Size(129, 13);
            this.label05.TabIndex = 0;
            this.label05.Text = "Auf neue Updates prüfen:";
            this.tooltip.SetToolTip(this.label05, resources.GetString("label05.ToolTip"));
            // 
            // label06
            // 
            this.label06.Location = new System.Drawing.Point(13, 65);
            this.label06.Name = "label06";
            this.label06.Size = new System.Drawing.Size(128, 16);
            this.label06.TabIndex = 0;
            this.label06.Text = "Verbindungs-Timeout:";
            this.tooltip.SetToolTip(this.label06, "Timeout-Wert für Internet-Anfragen in Sekunden. Hiermit können\r\nSie angeben, wie lange beim Verbindungsaufbau und beim\r\nAnfordern von Informationen aus dem Internet maximal gewartet\r\nwerden soll.");
            // 
            // cmbUpdateCheckInterval
            // 
            this.cmbUpdateCheckInterval.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbUpdateCheckInterval.Items.AddRange(new object[] {
            "manuell",
            "monatlich",
            "wöchentlich",
            "täglich",
            "stündlich",
            "benutzerdefiniert"});
            this.cmbUpdateCheckInterval.Location = new System.Drawing.Point(157, 35);
            this.cmbUpdateCheckInterval.Name = "cmbUpdateCheckInterval";
            this.cmbUpdateCheckInterval.Size = new System.Drawing.Size(96, 21);
            this.cmbUpdateCheckInterval.TabIndex = 2;
            // 
            // groupbox1
            // 
            this.groupbox1.Controls.Add(this.btnTestCon);
            this.groupbox1.Controls.Add(this.proxypwd);
            this.groupbox1.Controls.Add(this.proxyuser);
            this.groupbox1.Controls.Add(this.proxyport);
            this.groupbox1.Controls.Add(this.proxyserver);
            this.groupbox1.Controls.Add(this.proxytype);
            this.groupbox1.Controls.Add(this.label12);
            this.groupbox1.Controls.Add(this.label11);
            this.groupbox1.Controls.Add(this.label10);
            this.groupbox1.Controls.Add(this.label09);
            this.groupbox1.Controls.Add(this.label08);
            this.groupbox1.Location = new System.Drawing.Point(16, 88);
            this.groupbox1.Name = "groupbox1";
            this.groupbox1.Size = new System.Drawing.Size(352, 204);
            this.groupbox1.TabIndex = 0;
            this.groupbox1.TabStop = false;
            this.groupbox1.Text = "Proxyserver";
            // 
            // btnTestCon
            // 
            this.btnTestCon.BackColor = System.Drawing.SystemColors.Control;
            this.btnTestCon.Location = new System.Drawing.Point(168, 160);
            this.btnTestCon.Name = "btnTestCon";
            this.btnTestCon.Size = new System.Drawing.Size(168, 24);
            this.btnTestCon.TabIndex = 10;
            this.btnTestCon.Text = "Verbindung testen";
            this.btnTestCon.UseVisualStyleBackColor = true;
            this.btnTestCon.Click += new System.EventHandler(this.btnTestCon_Click);
            // 
            // proxypwd
            // 
            this.proxypwd.Location = new System.Drawing.Point(168, 120);
            this.proxypwd.MaxLength = 32;
            this.proxypwd.Name = "proxypwd";
            this.proxypwd.Size = new System.Drawing.Size(168, 20);
            this.proxypwd.TabIndex = 9;
            this.proxypwd.UseSystemPasswordChar = true;
            // 
            // proxyuser
            // 
            this.proxyuser.Location = new System.Drawing.Point(168, 96);
            this.proxyuser.MaxLength = 32;
            this.proxyuser.Name = "proxyuser";
            this.proxyuser.Size = new System.Drawing.Size(168, 20);
            this.proxyuser.TabIndex = 8;
            // 
            // proxyport
            // 
            this.proxyport.Location = new System.Drawing.Point(168, 72);
            this.proxyport.MaxLength = 5;
            this.proxyport.Name = "proxyport";
            this.proxyport.Size = new System.Drawing.Size(168, 20);
            this.proxyport.TabIndex = 7;
            // 
            // proxyserver
            // 
            this.proxyserver.Location = new System.Drawing.Point(168, 48);
            this.proxyserver.MaxLength = 256;
            this.proxyserver.Name = "proxyserver";
            this.proxyserver.Size = new System.Drawing.Size(168, 20);
            this.proxyserver.TabIndex = 6;
            // 
            // proxytype
            // 
            this.proxytype.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.proxytype.Items.AddRange(new object[] {
            "Kein Proxyserver",
            "Socks 4",
            "Socks 4A",
            "Socks 5",
            "HTTP"});
            this.proxytype.Location = new System.Drawing.Point(168, 24);
            this.proxytype.Name = "proxytype";
            this.proxytype.Size = new System.Drawing.Size(168, 21);
            this.proxytype.TabIndex = 5;
            this.proxytype.SelectedIndexChanged += new System.EventHandler(this.proxytype_SelectedIndexChanged);
            // 
            // label12
            // 
            this.label12.Location = new System.Drawing.Point(16, 124);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(120, 16);
            this.label12.TabIndex = 0;
            this.label12.Text = "Proxyserver-Passwort:";
            // 
            // label11
            // 
            this.label11.Location = new System.Drawing.Point(16, 100);
            this.label11.Name = "label11";
            this.label11.Size = new System.Drawing.Size(144, 16);
            this.label11.TabIndex = 0;
            this.label11.Text = "Proxyserver-Benutzername:";
            // 
            // label10
            // 
            this.label10.Location = new System.Drawing.Point(16, 76);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(96, 16);
            this.label10.TabIndex = 0;
            this.label10.Text = "Proxyserver-Port:";
            // 
            // label09
            // 
            this.label09.Location = new System.Drawing.Point(16, 52);
            this.label09.Name = "label09";
            this.label09.Size = new System.Drawing.Size(80, 16);
            this.label09.TabIndex = 0;
            this.label09.Text = "Proxyserver:";
            // 
            // label08
            // 
            this.label08.Location = new System.Drawing.Point(16, 28);
            this.label08.Name = "label08";
            this.label08.Size = new System.Drawing.Size(96, 16);
            this.label08.TabIndex = 0;
            this.label08.Text = "Proxyserver-Typ:";
            // 
            // tabDb
            // 
            this.tabDb.Controls.Add(this.chkDbOptimize);
            this.tabDb.Controls.Add(this.tcDbType);
            this.tabDb.Controls.Add(this.chkDaoFuckYou);
            this.tabDb.Controls.Add(this.chkAllowLockedDbBackup);
            this.tabDb.Controls.Add(this.label01);
            this.tabDb.Controls.Add(this.label02);
            this.tabDb.Controls.Add(this.btnCompressDb);
            this.tabDb.Controls.Add(this.btnResetDb);
            this.tabDb.Controls.Add(this.btnMoveDb);
            this.tabDb.ImageIndex = 1;
            this.tabDb.Location = new System.Drawing.Point(4, 52);
            this.tabDb.Name = "tabDb";
            this.tabDb.Size = new System.Drawing.Size(640, 336);
            this.tabDb.TabIndex = 1;
            this.tabDb.Text = "Datenbanken";
            this.tabDb.UseVisualStyleBackColor = true;
            // 
            // chkDbOptimize
            // 
            this.chkDbOptimize.AutoSize = true;
            this.chkDbOptimize.Location = new System.Drawing.Point(18, 307);
            this.chkDbOptimize.Name = "chkDbOptimize";
            this.chkDbOptimize.Size = new System.Drawing.Size(287, 17);
            this.chkDbOptimize.TabIndex = 20;
            this.chkDbOptimize.Text = "Experimentell: Optimierten Datenbankzugriff verwenden";
            this.chkDbOptimize.UseVisualStyleBackColor = true;
            // 
            // tcDbType
            // 
            this.tcDbType.Controls.Add(this.tpFirebird);
            this.tcDbType.Controls.Add(this.tpSqlServer);
            this.tcDbType.Location = new System.Drawing.Point(3, 3);
            this.tcDbType.Name = "tcDbType";
            this.tcDbType.SelectedIndex = 0;
            this.tcDbType.Size = new System.Drawing.Size(634, 205);
            this.tcDbType.TabIndex = 19;
            // 
            // tpFirebird
            // 
            this.tpFirebird.Controls.Add(this.DbAliases);
            this.tpFirebird.Controls.Add(this.DbTypeServer);
            this.tpFirebird.Controls.Add(this.btnDbdir);
            this.tpFirebird.Controls.Add(this.label03);
            this.tpFirebird.Controls.Add(this.DbUserPwd);
            this.tpFirebird.Controls.Add(this.dbdir);
            this.tpFirebird.Controls.Add(this.LblDbUserPwd);
            this.tpFirebird.Controls.Add(this.DbTypeEmbedded);
            this.tpFirebird.Controls.Add(this.DbUserName);
            this.tpFirebird.Controls.Add(this.label2);
            this.tpFirebird.Controls.Add(this.LblDbUserName);
            this.tpFirebird.Controls.Add(this.DbServerName);
            this.tpFirebird.Location = new System.Drawing.Point(4, 22);
            this.tpFirebird.Name = "tpFirebird";
            this.tpFirebird.Padding = new System.Windows.Forms.Padding(3);
            this.tpFirebird.Size = new System.Drawing.Size(626, 179);
            this.tpFirebird.TabIndex = 0;
            this.tpFirebird.Text = "Firebird";
            this.tpFirebird.UseVisualStyleBackColor = true;
            // 
            // DbAliases
            // 
            this.DbAliases.FormattingEnabled = true;
            this.DbAliases.Location = new System.Drawing.Point(243, 25);
            this.DbAliases.Name = "DbAliases";
            this.DbAliases.Size = new System.Drawing.Size(121, 21);
            this.DbAliases.TabIndex = 17;
            // 
            // DbTypeServer
            // 
            this.DbTypeServer.AutoSize = true;
            this.DbTypeServer.Location = new System.Drawing.Point(6, 6);
            this.DbTypeServer.Name = "DbTypeServer";
            this.DbTypeServer.Size = new System.Drawing.Size(70, 17);
            this.DbTypeServer.TabIndex = 1;
            this.DbTypeServer.TabStop = true;
            this.DbTypeServer.Text = "Netzwerk";
            this.DbTypeServer.UseVisualStyleBackColor = true;
            this.DbTypeServer.CheckedChanged += new System.EventHandler(this.DbTypeServer_CheckedChanged);
            // 
            // btnDbdir
            // 
            this.btnDbdir.BackColor = System.Drawing.SystemColors.Control;
            this.btnDbdir.Location = new System.Drawing.Point(530, 150);
            this.btnDbdir.Name = "btnDbdir";
            this.btnDbdir.Size = new System.Drawing.Size(96, 23);
            this.btnDbdir.TabIndex = 9;
            this.btnDbdir.Text = "Durchsuchen...";
            this.btnDbdir.UseVisualStyleBackColor = true;
            this.btnDbdir.Click += new System.EventHandler(this.btnDbDir_Click);
            // 
            // label03
            // 
            this.label03.Location = new System.Drawing.Point(18, 155);
            this.label03.Name = "label03";
            this.label03.Size = new System.Drawing.Size(88, 16);
            this.label03.TabIndex = 0;
            this.label03.Text = "Datenbankpfad:";
            // 
            // DbUserPwd
            // 
            this.DbUserPwd.Location = new System.Drawing.Point(122, 79);
            this.DbUserPwd.Name = "DbUserPwd";
            this.DbUserPwd.PasswordChar = '*';
            this.DbUserPwd.Size = new System.Drawing.Size(115, 20);
            this.DbUserPwd.TabIndex = 4;
            // 
            // dbdir
            // 
            this.dbdir.Location = new System.Drawing.Point(122, 151);
            this.dbdir.MaxLength = 247;
            this.dbdir.Name = "dbdir";
            this.dbdir.Size = new System.Drawing.Size(392, 20);
            this.dbdir.TabIndex = 8;
            this.dbdir.TextChanged += new System.EventHandler(this.dbdir_TextChanged);
            // 
            // LblDbUserPwd
            // 
            this.LblDbUserPwd.AutoSize = true;
            this.LblDbUserPwd.Location = new System.Drawing.Point(18, 82);
            this.LblDbUserPwd.Name = "LblDbUserPwd";
            this.LblDbUserPwd.Size = new System.Drawing.Size(55, 13);
            this.LblDbUserPwd.TabIndex = 16;
            this.LblDbUserPwd.Text = "Kennwort:";
            // 
            // DbTypeEmbedded
            // 
            this.DbTypeEmbedded.AutoSize = true;
            this.DbTypeEmbedded.Location = new System.Drawing.Point(6, 128);
            this.DbTypeEmbedded.Name = "DbTypeEmbedded";
            this.DbTypeEmbedded.Size = new System.Drawing.Size(75, 17);
            this.DbTypeEmbedded.TabIndex = 7;
            this.DbTypeEmbedded.TabStop = true;
            this.DbTypeEmbedded.Text = "Einzelplatz";
            this.DbTypeEmbedded.UseVisualStyleBackColor = true;
            this.DbTypeEmbedded.CheckedChanged += new System.EventHandler(this.DbTypeEmbedded_CheckedChanged);
            // 
            // DbUserName
            // 
            this.DbUserName.Location = new System.Drawing.Point(122, 53);
            this.DbUserName.Name = "DbUserName";
            this.DbUserName.Size = new System.Drawing.Size(115, 20);
            this.DbUserName.TabIndex = 3;
            // 
            // label2
            // 
            this.label2.Location = new System.Drawing.Point(18, 30);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(98, 16);
            this.label2.TabIndex = 12;
            this.label2.Text = "Datenbankserver:";
            // 
            // LblDbUserName
            // 
            this.LblDbUserName.AutoSize = true;
            this.LblDbUserName.Location = new System.Drawing.Point(18, 56);
            this.LblDbUserName.Name = "LblDbUserName";
            this.LblDbUserName.Size = new System.Drawing.Size(78, 13);
            this.LblDbUserName.TabIndex = 14;
            this.LblDbUserName.Text = "Benutzername:";
            // 
            // DbServerName
            // 
            this.DbServerName.Location = new System.Drawing.Point(122, 26);
            this.DbServerName.MaxLength = 247;
            this.DbServerName.Name = "DbServerName";
            this.DbServerName.Size = new System.Drawing.Size(115, 20);
            this.DbServerName.TabIndex = 2;
            this.DbServerName.TextChanged += new System.EventHandler(this.DbServerName_TextChanged);
            this.DbServerName.Leave += new System.EventHandler(this.DbServerName_Leave);
            // 
            // tpSqlServer
            // 
            this.tpSqlServer.Controls.Add(this.txtSqlServerDb);
            this.tpSqlServer.Controls.Add(this.label8);
            this.tpSqlServer.Controls.Add(this.rbtnSqlServerNetwork);
            this.tpSqlServer.Controls.Add(this.btnSearchSqlServerDbPath);
            this.tpSqlServer.Controls.Add(this.label3);
            this.tpSqlServer.Controls.Add(this.txtSqlServerPwd);
            this.tpSqlServer.Controls.Add(this.txtSqlServerDbPath);
            this.tpSqlServer.Controls.Add(this.label4);
            this.tpSqlServer.Controls.Add(this.rbtnSqlServerLocalDb);
            this.tpSqlServer.Controls.Add(this.txtSqlServerUid);
            this.tpSqlServer.Controls.Add(this.label6);
            this.tpSqlServer.Controls.Add(this.label7);
            this.tpSqlServer.Controls.Add(this.txtSqlServerServer);
            this.tpSqlServer.Location = new System.Drawing.Point(4, 22);
            this.tpSqlServer.Name = "tpSqlServer";
            this.tpSqlServer.Padding = new System.Windows.Forms.Padding(3);
            this.tpSqlServer.Size = new System.Drawing.Size(626, 179);
            this.tpSqlServer.TabIndex = 1;
            this.tpSqlServer.Text = "SQL Server";
            this.tpSqlServer.UseVisualStyleBackColor = true;
            // 
            // txtSqlServerDb
            // 
            this.txtSqlServerDb.Location = new System.Drawing.Point(122, 6);
            this.txtSqlServerDb.Name = "txtSqlServerDb";
            this.txtSqlServerDb.Size = new System.Drawing.Size(115, 20);
            this.txtSqlServerDb.TabIndex = 28;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(18, 9);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(94, 13);
            this.label8.TabIndex = 29;
            this.label8.Text = "Datenbank-Name:";
            // 
            // rbtnSqlServerNetwork
            // 
            this.rbtnSqlServerNetwork.AutoSize = true;
            this.rbtnSqlServerNetwork.Location = new System.Drawing.Point(6, 34);
            this.rbtnSqlServerNetwork.Name = "rbtnSqlServerNetwork";
            this.rbtnSqlServerNetwork.Size = new System.Drawing.Size(70, 17);
            this.rbtnSqlServerNetwork.TabIndex = 18;
            this.rbtnSqlServerNetwork.TabStop = true;
            this.rbtnSqlServerNetwork.Text = "Netzwerk";
            this.rbtnSqlServerNetwork.UseVisualStyleBackColor = true;
            this.rbtnSqlServerNetwork.CheckedChanged += new System.EventHandler(this.rbtnSqlServerNetwork_CheckedChanged);
            // 
            // btnSearchSqlServerDbPath
            // 
            this.btnSearchSqlServerDbPath.BackColor = System.Drawing.SystemColors.Control;
            this.btnSearchSqlServerDbPath.Location = new System.Drawing.Point(530, 150);
            this.btnSearchSqlServerDbPath.Name = "btnSearchSqlServerDbPath";
            this.btnSearchSqlServerDbPath.Size = new System.Drawing.Size(96, 23);
            this.btnSearchSqlServerDbPath.TabIndex = 24;
            this.btnSearchSqlServerDbPath.Text = "Durchsuchen...";
            this.btnSearchSqlServerDbPath.UseVisualStyleBackColor = true;
            this.btnSearchSqlServerDbPath.Click += new System.EventHandler(this.btnSearchSqlServerDbPath_Click);
            // 
            // label3
            // 
            this.label3.Location = new System.Drawing.Point(18, 155);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(88, 16);
            this.label3.TabIndex = 17;
            this.label3.Text = "Datenbankpfad:";
            // 
            // txtSqlServerPwd
            // 
            this.txtSqlServerPwd.Location = new System.Drawing.Point(122, 106);
            this.txtSqlServerPwd.Name = "txtSqlServerPwd";
            this.txtSqlServerPwd.PasswordChar = '*';
            this.txtSqlServerPwd.Size = new System.Drawing.Size(115, 20);
            this.txtSqlServerPwd.TabIndex = 21;
            // 
            // txtSqlServerDbPath
            // 
            this.txtSqlServerDbPath.Location = new System.Drawing.Point(122, 151);
            this.txtSqlServerDbPath.MaxLength = 247;
            this.txtSqlServerDbPath.Name = "txtSqlServerDbPath";
            this.txtSqlServerDbPath.Size = new System.Drawing.Size(392, 20);
            this.txtSqlServerDbPath.TabIndex = 23;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(18, 109);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(55, 13);
            this.label4.TabIndex = 27;
            this.label4.Text = "Kennwort:";
            // 
            // rbtnSqlServerLocalDb
            // 
            this.rbtnSqlServerLocalDb.AutoSize = true;
            this.rbtnSqlServerLocalDb.Location = new System.Drawing.Point(6, 128);
            this.rbtnSqlServerLocalDb.Name = "rbtnSqlServerLocalDb";
            this.rbtnSqlServerLocalDb.Size = new System.Drawing.Size(75, 17);
            this.rbtnSqlServerLocalDb.TabIndex = 22;
            this.rbtnSqlServerLocalDb.TabStop = true;
            this.rbtnSqlServerLocalDb.Text = "Einzelplatz";
            this.rbtnSqlServerLocalDb.UseVisualStyleBackColor = true;
            this.rbtnSqlServerLocalDb.CheckedChanged += new System.EventHandler(this.rbtnSqlServerLocalDb_CheckedChanged);
            // 
            // txtSqlServerUid
            // 
            this.txtSqlServerUid.Location = new System.Drawing.Point(122, 80);
            this.txtSqlServerUid.Name = "txtSqlServerUid";
            this.txtSqlServerUid.Size = new System.Drawing.Size(115, 20);
            this.txtSqlServerUid.TabIndex = 20;
            // 
            // label6
            // 
            this.label6.Location = new System.Drawing.Point(18, 58);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(98, 16);
            this.label6.TabIndex = 25;
            this.label6.Text = "Datenbankserver:";
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(18, 83);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(78, 13);
            this.label7.TabIndex = 26;
            this.label7.Text = "Benutzername:";
            // 
            // txtSqlServerServer
            // 
            this.txtSqlServerServer.Location = new System.Drawing.Point(122, 54);
            this.txtSqlServerServer.MaxLength = 247;
            this.txtSqlServerServer.Name = "txtSqlServerServer";
            this.txtSqlServerServer.Size = new System.Drawing.Size(392, 20);
            this.txtSqlServerServer.TabIndex = 19;
            // 
            // chkDaoFuckYou
            // 
            this.chkDaoFuckYou.AutoSize = true;
            this.chkDaoFuckYou.Location = new System.Drawing.Point(18, 284);
            this.chkDaoFuckYou.Name = "chkDaoFuckYou";
            this.chkDaoFuckYou.Size = new System.Drawing.Size(237, 17);
            this.chkDaoFuckYou.TabIndex = 18;
            this.chkDaoFuckYou.Text = "Datenbank bei Programmstart neu verbinden";
            this.chkDaoFuckYou.UseVisualStyleBackColor = true;
            // 
            // chkAllowLockedDbBackup
            // 
            this.chkAllowLockedDbBackup.AutoSize = true;
            this.chkAllowLockedDbBackup.Location = new System.Drawing.Point(18, 260);
            this.chkAllowLockedDbBackup.Name = "chkAllowLockedDbBackup";
            this.chkAllowLockedDbBackup.Size = new System.Drawing.Size(263, 17);
            this.chkAllowLockedDbBackup.TabIndex = 17;
            this.chkAllowLockedDbBackup.Text = "Datensicherung gesperrter Datenbanken zulassen";
            this.chkAllowLockedDbBackup.UseVisualStyleBackColor = true;
            // 
            // label01
            // 
            this.label01.Location = new System.Drawing.Point(0, 241);
            this.label01.Name = "label01";
            this.label01.Size = new System.Drawing.Size(640, 16);
            this.label01.TabIndex = 0;
            this.label01.Visible = false;
            // 
            // label02
            // 
            this.label02.Location = new System.Drawing.Point(15, 220);
            this.label02.Name = "label02";
            this.label02.Size = new System.Drawing.Size(200, 16);
            this.label02.TabIndex = 0;
            // 
            // btnCompressDb
            // 
            this.btnCompressDb.BackColor = System.Drawing.SystemColors.Control;
            this.btnCompressDb.Location = new System.Drawing.Point(455, 260);
            this.btnCompressDb.Name = "btnCompressDb";
            this.btnCompressDb.Size = new System.Drawing.Size(168, 37);
            this.btnCompressDb.TabIndex = 14;
            this.btnCompressDb.Text = "Datenbank-Verbindung neu aufbauen";
            this.btnCompressDb.UseVisualStyleBackColor = true;
            this.btnCompressDb.Click += new System.EventHandler(this.btnCompressDb_Click);
            // 
            // btnResetDb
            // 
            this.btnResetDb.BackColor = System.Drawing.SystemColors.Control;
            this.btnResetDb.Location = new System.Drawing.Point(455, 214);
            this.btnResetDb.Name = "btnResetDb";
            this.btnResetDb.Size = new System.Drawing.Size(168, 24);
            this.btnResetDb.TabIndex = 11;
            this.btnResetDb.Text = "Datenbanken zurücksetzen";
            this.tooltip.SetToolTip(this.btnResetDb, "Der Auslieferungszustand der Datenbanken wird wiederhergestellt.");
            this.btnResetDb.UseVisualStyleBackColor = true;
            this.btnResetDb.Click += new System.EventHandler(this.btnResetDb_Click);
            // 
            // btnMoveDb
            // 
            this.btnMoveDb.BackColor = System.Drawing.SystemColors.Control;
            this.btnMoveDb.Location = new System.Drawing.Point(271, 214);
            this.btnMoveDb.Name = "btnMoveDb";
            this.btnMoveDb.Size = new System.Drawing.Size(168, 24);
            this.btnMoveDb.TabIndex = 10;
            this.btnMoveDb.Text = "Datenbanken verschieben";
            this.btnMoveDb.UseVisualStyleBackColor = true;
            this.btnMoveDb.Click += new System.EventHandler(this.btnMoveDb_Click);
            // 
            // tabMain
            // 
            this.tabMain.Controls.Add(this.chkManagePrinterSettings);
            this.tabMain.Controls.Add(this.chkSendUsingHttp);
            this.tabMain.Controls.Add(this.checkBoxHinweisAnzeigen);
            this.tabMain.Controls.Add(this.btnColor);
            this.tabMain.Controls.Add(this.lbl_uiScaleY);
            this.tabMain.Controls.Add(this.label22);
            this.tabMain.Controls.Add(this.track_uiScaleY);
            this.tabMain.Controls.Add(this.lbl_uiScaleX);
            this.tabMain.Controls.Add(this.label18);
            this.tabMain.Controls.Add(this.track_uiScaleX);
            this.tabMain.Controls.Add(this.chkAllowBackgroundComm);
            this.tabMain.Controls.Add(this.chkResetReportPreviewWindow);
            this.tabMain.Controls.Add(this.chkAlwaysUseItskKomServer);
            this.tabMain.Controls.Add(this.chkGetELStAM);
            this.tabMain.Controls.Add(this.chkReceiveGkvMessages);
            this.tabMain.Controls.Add(this.btnDefcolor);
            this.tabMain.Controls.Add(this.btnSetAccessCtrl);
            this.tabMain.Controls.Add(this.backupdlg);
            this.tabMain.Controls.Add(this.newsdlg);
            this.tabMain.Controls.Add(this.tipdlg);
            this.tabMain.Controls.Add(this.defmodule);
            this.tabMain.Controls.Add(this.tooltips);
            this.tabMain.Controls.Add(this.NotificationCenterWindow);
            this.tabMain.ImageIndex = 0;
            this.tabMain.Location = new System.Drawing.Point(4, 52);
            this.tabMain.Name = "tabMain";
            this.tabMain.Size = new System.Drawing.Size(640, 336);
            this.tabMain.TabIndex = 0;
            this.tabMain.Text = "Hauptprogramm";
            this.tabMain.UseVisualStyleBackColor = true;
            // 
            // chkManagePrinterSettings
            // 
            this.chkManagePrinterSettings.Location = new System.Drawing.Point(284, 269);
            this.chkManagePrinterSettings.Name = "chkManagePrinterSettings";
            this.chkManagePrinterSettings.Size = new System.Drawing.Size(216, 17);
            this.chkManagePrinterSettings.TabIndex = 27;
            this.chkManagePrinterSettings.Text = "Druckereinstellungen verwalten";
            this.chkManagePrinterSettings.UseVisualStyleBackColor = true;
            // 
            // chkSendUsingHttp
            // 
            this.chkSendUsingHttp.Location = new System.Drawing.Point(24, 269);
            this.chkSendUsingHttp.Name = "chkSendUsingHttp";
            this.chkSendUsingHttp.Size = new System.Drawing.Size(200, 17);
            this.chkSendUsingHttp.TabIndex = 26;
            this.chkSendUsingHttp.Text = "Über HTTP statt HTTPS versenden";
            this.chkSendUsingHttp.UseVisualStyleBackColor = true;
            this.chkSendUsingHttp.CheckedChanged += new System.EventHandler(this.chkSendUsingHttp_CheckedChanged);
            // 
            // checkBoxHinweisAnzeigen
            // 
            this.checkBoxHinweisAnzeigen.Location = new System.Drawing.Point(24, 292);
            this.checkBoxHinweisAnzeigen.Name = "checkBoxHinweisAnzeigen";
            this.checkBoxHinweisAnzeigen.Size = new System.Drawing.Size(272, 17);
            this.checkBoxHinweisAnzeigen.TabIndex = 25;
            this.checkBoxHinweisAnzeigen.Text = "Hinweisdialog zur Beitragssatzdatei anzeigen";
            this.checkBoxHinweisAnzeigen.UseVisualStyleBackColor = true;
            // 
            // btnColor
            // 
            this.btnColor.BackColor = System.Drawing.SystemColors.Control;
            this.btnColor.Location = new System.Drawing.Point(288, 84);
            this.btnColor.Name = "btnColor";
            this.btnColor.Size = new System.Drawing.Size(168, 24);
            this.btnColor.TabIndex = 10;
            this.btnColor.Text = "Hintergrundfarbe...";
            this.btnColor.UseVisualStyleBackColor = true;
            this.btnColor.Click += new System.EventHandler(this.btnColor_Click);
            // 
            // lbl_uiScaleY
            // 
            this.lbl_uiScaleY.AutoSize = true;
            this.lbl_uiScaleY.Location = new System.Drawing.Point(575, 43);
            this.lbl_uiScaleY.Name = "lbl_uiScaleY";
            this.lbl_uiScaleY.Size = new System.Drawing.Size(45, 26);
            this.lbl_uiScaleY.TabIndex = 23;
            this.lbl_uiScaleY.Text = "100%\r\n (650px)";
            this.lbl_uiScaleY.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label22
            // 
            this.label22.AutoSize = true;
            this.label22.Location = new System.Drawing.Point(281, 54);
            this.label22.Name = "label22";
            this.label22.Size = new System.Drawing.Size(109, 13);
            this.label22.TabIndex = 22;
            this.label22.Text = "Höhe der Oberfläche:";
            // 
            // track_uiScaleY
            // 
            this.track_uiScaleY.BackColor = System.Drawing.Color.White;
            this.track_uiScaleY.LargeChange = 2;
            this.track_uiScaleY.Location = new System.Drawing.Point(399, 43);
            this.track_uiScaleY.Maximum = 20;
            this.track_uiScaleY.Minimum = 10;
            this.track_uiScaleY.Name = "track_uiScaleY";
            this.track_uiScaleY.Size = new System.Drawing.Size(170, 45);
            this.track_uiScaleY.TabIndex = 21;
            this.track_uiScaleY.Value = 10;
            this.track_uiScaleY.Scroll += new System.EventHandler(this.track_uiScaleY_Scroll);
            // 
            // lbl_uiScaleX
            // 
            this.lbl_uiScaleX.AutoSize = true;
            this.lbl_uiScaleX.Location = new System.Drawing.Point(575, 12);
            this.lbl_uiScaleX.Name = "lbl_uiScaleX";
            this.lbl_uiScaleX.Size = new System.Drawing.Size(45, 26);
            this.lbl_uiScaleX.TabIndex = 20;
            this.lbl_uiScaleX.Text = "100%\r\n (900px)";
            this.lbl_uiScaleX.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(281, 23);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(110, 13);
            this.label18.TabIndex = 19;
            this.label18.Text = "Breite der Oberfläche:";
            // 
            // track_uiScaleX
            // 
            this.track_uiScaleX.BackColor = System.Drawing.Color.White;
            this.track_uiScaleX.LargeChange = 2;
            this.track_uiScaleX.Location = new System.Drawing.Point(399, 12);
            this.track_uiScaleX.Maximum = 20;
            this.track_uiScaleX.Minimum = 10;
            this.track_uiScaleX.Name = "track_uiScaleX";
            this.track_uiScaleX.Size = new System.Drawing.Size(170, 45);
            this.track_uiScaleX.TabIndex = 18;
            this.track_uiScaleX.Value = 10;
            this.track_uiScaleX.Scroll += new System.EventHandler(this.track_uiScaleX_Scroll);
            // 
            // chkAllowBackgroundComm
            // 
            this.chkAllowBackgroundComm.AutoSize = true;
            this.chkAllowBackgroundComm.Location = new System.Drawing.Point(24, 200);
            this.chkAllowBackgroundComm.Name = "chkAllowBackgroundComm";
            this.chkAllowBackgroundComm.Size = new System.Drawing.Size(200, 17);
            this.chkAllowBackgroundComm.TabIndex = 17;
            this.chkAllowBackgroundComm.Text = "Hintergrund-Kommunikation erlauben";
            this.chkAllowBackgroundComm.UseVisualStyleBackColor = true;
            // 
            // chkResetReportPreviewWindow
            // 
            this.chkResetReportPreviewWindow.AutoSize = true;
            this.chkResetReportPreviewWindow.Location = new System.Drawing.Point(284, 246);
            this.chkResetReportPreviewWindow.Name = "chkResetReportPreviewWindow";
            this.chkResetReportPreviewWindow.Size = new System.Drawing.Size(281, 17);
            this.chkResetReportPreviewWindow.TabIndex = 16;
            this.chkResetReportPreviewWindow.Text = "Zurücksetzen der Berichtsvorschau bei Programmstart";
            this.chkResetReportPreviewWindow.UseVisualStyleBackColor = true;
            // 
            // chkAlwaysUseItskKomServer
            // 
            this.chkAlwaysUseItskKomServer.Location = new System.Drawing.Point(24, 223);
            this.chkAlwaysUseItskKomServer.Name = "chkAlwaysUseItskKomServer";
            this.chkAlwaysUseItskKomServer.Size = new System.Drawing.Size(315, 17);
            this.chkAlwaysUseItskKomServer.TabIndex = 15;
            this.chkAlwaysUseItskKomServer.Text = "Versand aller DEÜV-Meldungen und BN über KommServer";
            this.chkAlwaysUseItskKomServer.UseVisualStyleBackColor = true;
            // 
            // chkGetELStAM
            // 
            this.chkGetELStAM.Location = new System.Drawing.Point(24, 246);
            this.chkGetELStAM.Name = "chkGetELStAM";
            this.chkGetELStAM.Size = new System.Drawing.Size(216, 17);
            this.chkGetELStAM.TabIndex = 14;
            this.chkGetELStAM.Text = "ELStAM automatisch abrufen";
            this.chkGetELStAM.UseVisualStyleBackColor = true;
            // 
            // chkReceiveGkvMessages
            // 
            this.chkReceiveGkvMessages.Location = new System.Drawing.Point(24, 170);
            this.chkReceiveGkvMessages.Name = "chkReceiveGkvMessages";
            this.chkReceiveGkvMessages.Size = new System.Drawing.Size(258, 24);
            this.chkReceiveGkvMessages.TabIndex = 13;
            this.chkReceiveGkvMessages.Text = "Rückmeldungen der KK automatisch anfordern";
            this.chkReceiveGkvMessages.UseVisualStyleBackColor = true;
            // 
            // btnDefcolor
            // 
            this.btnDefcolor.BackColor = System.Drawing.SystemColors.Control;
            this.btnDefcolor.Location = new System.Drawing.Point(288, 116);
            this.btnDefcolor.Name = "btnDefcolor";
            this.btnDefcolor.Size = new System.Drawing.Size(168, 24);
            this.btnDefcolor.TabIndex = 11;
            this.btnDefcolor.Text = "Hintergrundfarbe zurücksetzen";
            this.btnDefcolor.UseVisualStyleBackColor = true;
            this.btnDefcolor.Click += new System.EventHandler(this.btnDefcolor_Click);
            // 
            // btnSetAccessCtrl
            // 
            this.btnSetAccessCtrl.BackColor = System.Drawing.SystemColors.Control;
            this.btnSetAccessCtrl.Location = new System.Drawing.Point(288, 172);
            this.btnSetAccessCtrl.Name = "btnSetAccessCtrl";
            this.btnSetAccessCtrl.Size = new System.Drawing.Size(168, 24);
            this.btnSetAccessCtrl.TabIndex = 12;
            this.btnSetAccessCtrl.Text = "Berechtigungen setzen";
            this.tooltip.SetToolTip(this.btnSetAccessCtrl, resources.GetString("btnSetAccessCtrl.ToolTip"));
            this.btnSetAccessCtrl.UseVisualStyleBackColor = true;
            this.btnSetAccessCtrl.Click += new System.EventHandler(this.btnSetAccessCtrl_Click);
            // 
            // backupdlg
            // 
            this.backupdlg.Location = new System.Drawing.Point(24, 146);
            this.backupdlg.Name = "backupdlg";
            this.backupdlg.Size = new System.Drawing.Size(216, 24);
            this.backupdlg.TabIndex = 7;
            this.backupdlg.Text = "Datensicherungs-Erinnerung anzeigen";
            this.backupdlg.UseVisualStyleBackColor = true;
            // 
            // newsdlg
            // 
            this.newsdlg.Location = new System.Drawing.Point(24, 98);
            this.newsdlg.Name = "newsdlg";
            this.newsdlg.Size = new System.Drawing.Size(216, 24);
            this.newsdlg.TabIndex = 4;
            this.newsdlg.Text = "News anzeigen";
            this.newsdlg.UseVisualStyleBackColor = true;
            // 
            // tipdlg
            // 
            this.tipdlg.Location = new System.Drawing.Point(24, 122);
            this.tipdlg.Name = "tipdlg";
            this.tipdlg.Size = new System.Drawing.Size(216, 24);
            this.tipdlg.TabIndex = 5;
            this.tipdlg.Text = "Praxis-Tipp anzeigen";
            this.tipdlg.UseVisualStyleBackColor = true;
            // 
            // defmodule
            // 
            this.defmodule.Location = new System.Drawing.Point(24, 12);
            this.defmodule.Name = "defmodule";
            this.defmodule.Size = new System.Drawing.Size(216, 24);
            this.defmodule.TabIndex = 1;
            this.defmodule.Text = "Standard-Modul starten";
            this.tooltip.SetToolTip(this.defmodule, resources.GetString("defmodule.ToolTip"));
            this.defmodule.UseVisualStyleBackColor = true;
            // 
            // tooltips
            // 
            this.tooltips.Location = new System.Drawing.Point(24, 74);
            this.tooltips.Name = "tooltips";
            this.tooltips.Size = new System.Drawing.Size(216, 24);
            this.tooltips.TabIndex = 3;
            this.tooltips.Text = "Tooltips anzeigen";
            this.tooltips.UseVisualStyleBackColor = true;
            // 
            // NotificationCenterWindow
            // 
            this.NotificationCenterWindow.Location = new System.Drawing.Point(24, 51);
            this.NotificationCenterWindow.Name = "NotificationCenterWindow";
            this.NotificationCenterWindow.Size = new System.Drawing.Size(251, 24);
            this.NotificationCenterWindow.TabIndex = 2;
            this.NotificationCenterWindow.Text = "Info-Center als eigenständiges Fenster starten";
            this.NotificationCenterWindow.UseVisualStyleBackColor = true;
            // 
            // tabcontrol
            // 
            this.tabcontrol.Controls.Add(this.tabMain);
            this.tabcontrol.Controls.Add(this.tabDb);
            this.tabcontrol.Controls.Add(this.tabNetwork);
            this.tabcontrol.Controls.Add(this.tabSys);
            this.tabcontrol.Controls.Add(this.tabKey);
            this.tabcontrol.ImageList = this.imagelist;
            this.tabcontrol.ItemSize = new System.Drawing.Size(128, 48);
            this.tabcontrol.Location = new System.Drawing.Point(16, 16);
            this.tabcontrol.Name = "tabcontrol";
            this.tabcontrol.Padding = new System.Drawing.Point(8, 3);
            this.tabcontrol.SelectedIndex = 0;
            this.tabcontrol.Size = new System.Drawing.Size(648, 392);
            this.tabcontrol.TabIndex = 0;
            this.tabcontrol.SelectedIndexChanged += new System.EventHandler(this.tabcontrol_SelectedIndexChanged);
            // 
            // tabSys
            // 
            this.tabSys.Controls.Add(this.lblDiagnosticsInfo);
            this.tabSys.Controls.Add(this.DiagnosedatenButton);
            this.tabSys.Controls.Add(this.label14);
            this.tabSys.Controls.Add(this.label15);
            this.tabSys.ImageIndex = 3;
            this.tabSys.Location = new System.Drawing.Point(4, 52);
            this.tabSys.Name = "tabSys";
            this.tabSys.Size = new System.Drawing.Size(640, 336);
            this.tabSys.TabIndex = 4;
            this.tabSys.Text = "Systeminfo";
            this.tabSys.UseVisualStyleBackColor = true;
            // 
            // lblDiagnosticsInfo
            // 
            this.lblDiagnosticsInfo.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.lblDiagnosticsInfo.Location = new System.Drawing.Point(16, 24);
            this.lblDiagnosticsInfo.Name = "lblDiagnosticsInfo";
            this.lblDiagnosticsInfo.Size = new System.Drawing.Size(609, 129);
            this.lblDiagnosticsInfo.TabIndex = 3;
            this.lblDiagnosticsInfo.Text = resources.GetString("lblDiagnosticsInfo.Text");
            // 
            // DiagnosedatenButton
            // 
            this.DiagnosedatenButton.Location = new System.Drawing.Point(217, 169);
            this.DiagnosedatenButton.Name = "DiagnosedatenButton";
            this.DiagnosedatenButton.Size = new System.Drawing.Size(233, 47);
            this.DiagnosedatenButton.TabIndex = 2;
            this.DiagnosedatenButton.Text = "Diagnosedaten sammeln";
            this.DiagnosedatenButton.UseVisualStyleBackColor = true;
            this.DiagnosedatenButton.Click += new System.EventHandler(this.DiagnosedatenButton_Click);
            // 
            // label14
            // 
            this.label14.Location = new System.Drawing.Point(160, 24);
            this.label14.Name = "label14";
            this.label14.Size = new System.Drawing.Size(480, 40);
            this.label14.TabIndex = 0;
            // 
            // label15
            // 
            this.label15.ForeColor = System.Drawing.Color.DarkBlue;
            this.label15.Location = new System.Drawing.Point(16, 72);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(144, 232);
            this.label15.TabIndex = 0;
            // 
            // tabKey
            // 
            this.tabKey.Controls.Add(this.chkUseComputerName);
            this.tabKey.Controls.Add(this.MachineHardwareId);
            this.tabKey.Controls.Add(this.label1);
            this.tabKey.Controls.Add(this.btnActivateLicense);
            this.tabKey.Controls.Add(this.btnLogin);
            this.tabKey.Controls.Add(this.label20);
            this.tabKey.Controls.Add(this.customerLoginName);
            this.tabKey.Controls.Add(this.label17);
            this.tabKey.ImageIndex = 4;
            this.tabKey.Location = new System.Drawing.Point(4, 52);
            this.tabKey.Name = "tabKey";
            this.tabKey.Size = new System.Drawing.Size(640, 336);
            this.tabKey.TabIndex = 5;
            this.tabKey.Text = "Freischaltung";
            this.tabKey.UseVisualStyleBackColor = true;
            // 
            // chkUseComputerName
            // 
            this.chkUseComputerName.AutoSize = true;
            this.chkUseComputerName.Location = new System.Drawing.Point(108, 65);
            this.chkUseComputerName.Name = "chkUseComputerName";
            this.chkUseComputerName.Size = new System.Drawing.Size(400, 17);
            this.chkUseComputerName.TabIndex = 6;
            this.chkUseComputerName.Text = "Computer-Namen verwenden? (Nur für freigeschaltete Terminal-Server-Kunden)";
            this.chkUseComputerName.UseVisualStyleBackColor = true;
            this.chkUseComputerName.CheckedChanged += new System.EventHandler(this.chkUseComputerName_CheckedChanged);
            // 
            // MachineHardwareId
            // 
            this.MachineHardwareId.BackColor = System.Drawing.SystemColors.Control;
            this.MachineHardwareId.Location = new System.Drawing.Point(108, 39);
            this.MachineHardwareId.MaxLength = 5;
            this.MachineHardwareId.Name = "MachineHardwareId";
            this.MachineHardwareId.ReadOnly = true;
            this.MachineHardwareId.Size = new System.Drawing.Size(518, 20);
            this.MachineHardwareId.TabIndex = 5;
            this.MachineHardwareId.Text = "Wird ermittelt...";
            // 
            // label1
            // 
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label1.Location = new System.Drawing.Point(3, 42);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(99, 16);
            this.label1.TabIndex = 4;
            this.label1.Text = "Gerätekennung:";
            // 
            // btnActivateLicense
            // 
            this.btnActivateLicense.Location = new System.Drawing.Point(390, 11);
            this.btnActivateLicense.Name = "btnActivateLicense";
            this.btnActivateLicense.Size = new System.Drawing.Size(115, 23);
            this.btnActivateLicense.TabIndex = 3;
            this.btnActivateLicense.Text = "Lizenz-Aktivierung";
            this.btnActivateLicense.UseVisualStyleBackColor = true;
            this.btnActivateLicense.Click += new System.EventHandler(this.btnActivateLicense_Click);
            // 
            // btnLogin
            // 
            this.btnLogin.Location = new System.Drawing.Point(511, 11);
            this.btnLogin.Name = "btnLogin";
            this.btnLogin.Size = new System.Drawing.Size(115, 23);
            this.btnLogin.TabIndex = 2;
            this.btnLogin.Text = "Anmelden";
            this.btnLogin.UseVisualStyleBackColor = true;
            this.btnLogin.Click += new System.EventHandler(this.btnLogin_Click);
            // 
            // label20
            // 
            this.label20.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label20.ForeColor = System.Drawing.SystemColors.WindowText;
            this.label20.Location = new System.Drawing.Point(105, 85);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(424, 224);
            this.label20.TabIndex = 0;
            this.label20.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // customerLoginName
            // 
            this.customerLoginName.BackColor = System.Drawing.SystemColors.Control;
            this.customerLoginName.Location = new System.Drawing.Point(108, 13);
            this.customerLoginName.MaxLength = 5;
            this.customerLoginName.Name = "customerLoginName";
            this.customerLoginName.ReadOnly = true;
            this.customerLoginName.Size = new System.Drawing.Size(168, 20);
            this.customerLoginName.TabIndex = 1;
            // 
            // label17
            // 
            this.label17.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label17.Location = new System.Drawing.Point(3, 16);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(88, 16);
            this.label17.TabIndex = 0;
            this.label17.Text = "Benutzername:";
            // 
            // btnOK
            // 
            this.btnOK.BackColor = System.Drawing.SystemColors.Control;
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(128, 421);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(168, 24);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnApply
            // 
            this.btnApply.BackColor = System.Drawing.SystemColors.Control;
            this.btnApply.Location = new System.Drawing.Point(496, 421);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(168, 24);
            this.btnApply.TabIndex = 3;
            this.btnApply.Text = "Übernehmen";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.btnApply_Click);
            // 
            // tooltip
            // 
            this.tooltip.AutoPopDelay = 20000;
            this.tooltip.InitialDelay = 1000;
            this.tooltip.ReshowDelay = 100;
            // 
            // chkCertAskForException
            // 
            this.chkCertAskForException.AutoSize = true;
            this.chkCertAskForException.Location = new System.Drawing.Point(198, 298);
            this.chkCertAskForException.Name = "chkCertAskForException";
            this.chkCertAskForException.Size = new System.Drawing.Size(220, 17);
            this.chkCertAskForException.TabIndex = 6;
            this.chkCertAskForException.Text = "Bei unbekannten Zertifikaten nachfragen";
            this.chkCertAskForException.UseVisualStyleBackColor = true;
            // 
            // btnDeleteCertExceptions
            // 
            this.btnDeleteCertExceptions.BackColor = System.Drawing.SystemColors.Control;
            this.btnDeleteCertExceptions.Location = new System.Drawing.Point(424, 293);
            this.btnDeleteCertExceptions.Name = "btnDeleteCertExceptions";
            this.btnDeleteCertExceptions.Size = new System.Drawing.Size(168, 24);
            this.btnDeleteCertExceptions.TabIndex = 11;
            this.btnDeleteCertExceptions.Text = "Ausnahmen zurücksetzen";
            this.btnDeleteCertExceptions.UseVisualStyleBackColor = true;
            this.btnDeleteCertExceptions.Click += new System.EventHandler(this.btnDeleteCertExceptions_Click);
            // 
            // Config
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(680, 456);
            this.Controls.Add(this.tabcontrol);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnApply);
            this.Controls.Add(this.btnCancel);
            this.Name = "Config";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Config_FormClosing);
            this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Config_FormClosed);
            this.Shown += new System.EventHandler(this.Config_Shown);
            this.tabNetwork.ResumeLayout(false);
            this.tabNetwork.PerformLayout();
            this.groupbox1.ResumeLayout(false);
            this.groupbox1.PerformLayout();
            this.tabDb.ResumeLayout(false);
            this.tabDb.PerformLayout();
            this.tcDbType.ResumeLayout(false);
            this.tpFirebird.ResumeLayout(false);
            this.tpFirebird.PerformLayout();
            this.tpSqlServer.ResumeLayout(false);
            this.tpSqlServer.PerformLayout();
            this.tabMain.ResumeLayout(false);
            this.tabMain.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.track_uiScaleY)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.track_uiScaleX)).EndInit();
            this.tabcontrol.ResumeLayout(false);
            this.tabSys.ResumeLayout(false);
            this.tabKey.ResumeLayout(false);
            this.tabKey.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
