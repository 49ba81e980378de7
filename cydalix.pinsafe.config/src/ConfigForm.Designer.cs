using System.ComponentModel;
using System.Windows.Forms;
namespace cydalix.pinsafe.config
{
    public partial class ConfigForm
    {
        /// <summary>
        /// Designer variable used to keep track of non-visual components.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Disposes resources used by the form.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && this.components != null)
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This method is required for Windows Forms designer support.
        /// Do not change the method contents inside the source code editor. The Forms designer might
        /// not be able to load this method if it was changed manually.
        /// </summary>
        private void InitializeComponent()
        {
            var resources = new System.ComponentModel.ComponentResourceManager(typeof(ConfigForm));
            this.pnlControls = new System.Windows.Forms.Panel();
            this.lblAbout = new System.Windows.Forms.Label();
            this.btnApply = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnClose = new System.Windows.Forms.Button();
            this.tabExcluded = new System.Windows.Forms.TabPage();
            this.txtExcludedIPs = new System.Windows.Forms.TextBox();
            this.txtExcluded = new System.Windows.Forms.TextBox();
            this.drpIncludeIPs = new System.Windows.Forms.ComboBox();
            this.lblExcluded = new System.Windows.Forms.Label();
            this.tabAuth = new System.Windows.Forms.TabPage();
            this.lnkUserAttrs = new System.Windows.Forms.LinkLabel();
            this.lblUserAttrs = new System.Windows.Forms.Label();
            this.chkPassword = new System.Windows.Forms.CheckBox();
            this.chkPush = new System.Windows.Forms.CheckBox();
            this.chkForceChangePIN = new System.Windows.Forms.CheckBox();
            this.chkShowChangePIN = new System.Windows.Forms.CheckBox();
            this.chkShowPinpad = new System.Windows.Forms.CheckBox();
            this.chkShowMessage = new System.Windows.Forms.CheckBox();
            this.chkAutoGenerate = new System.Windows.Forms.CheckBox();
            this.chkShowTuring = new System.Windows.Forms.CheckBox();
            this.label2 = new System.Windows.Forms.Label();
            this.chkIgnoreDomainSuffix = new System.Windows.Forms.CheckBox();
            this.chkIgnoreDomainPrefix = new System.Windows.Forms.CheckBox();
            this.chkFilterEnabled = new System.Windows.Forms.CheckBox();
            this.chkAllowNonPINsafe = new System.Windows.Forms.CheckBox();
            this.txtIdleTime = new System.Windows.Forms.MaskedTextBox();
            this.lblIdleTime = new System.Windows.Forms.Label();
            this.txtCookieSecretChangeInterval = new System.Windows.Forms.TextBox();
            this.lblCookieSecret = new System.Windows.Forms.Label();
            this.tabOWA = new System.Windows.Forms.TabPage();
            this.txtChangePinUrl = new System.Windows.Forms.TextBox();
            this.lblCPPath = new System.Windows.Forms.Label();
            this.txtAuthUrl = new System.Windows.Forms.TextBox();
            this.txtLogoffPath = new System.Windows.Forms.TextBox();
            this.txtLogonPath = new System.Windows.Forms.TextBox();
            this.txtOWAPath = new System.Windows.Forms.TextBox();
            this.txtOWAServer = new System.Windows.Forms.TextBox();
            this.lblAuthUrl = new System.Windows.Forms.Label();
            this.lblLogoff = new System.Windows.Forms.Label();
            this.lblLogon = new System.Windows.Forms.Label();
            this.lblPath = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.tabServer = new System.Windows.Forms.TabPage();
            this.btnServers = new System.Windows.Forms.Button();
            this.txtSecret2 = new System.Windows.Forms.TextBox();
            this.txtSecret = new System.Windows.Forms.TextBox();
            this.txtContext = new System.Windows.Forms.TextBox();
            this.txtServer = new System.Windows.Forms.TextBox();
            this.lblSecret2 = new System.Windows.Forms.Label();
            this.chkSelfSigned = new System.Windows.Forms.CheckBox();
            this.chkSecure = new System.Windows.Forms.CheckBox();
            this.lblSecret = new System.Windows.Forms.Label();
            this.lblContext = new System.Windows.Forms.Label();
            this.txtPort = new System.Windows.Forms.MaskedTextBox();
            this.lblPort = new System.Windows.Forms.Label();
            this.lblServer = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabAdvanced = new System.Windows.Forms.TabPage();
            this.chkLogging = new System.Windows.Forms.CheckBox();
            this.btnTest = new System.Windows.Forms.Button();
            this.listHeaders = new System.Windows.Forms.ListBox();
            this.label7 = new System.Windows.Forms.Label();
            this.txtTestUser = new System.Windows.Forms.TextBox();
            this.label6 = new System.Windows.Forms.Label();
            this.txtUserAgent = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.txtProxy = new System.Windows.Forms.TextBox();
            this.lblProxy = new System.Windows.Forms.Label();
            this.drpProxyType = new System.Windows.Forms.ComboBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkTls12 = new System.Windows.Forms.CheckBox();
            this.chkTls11 = new System.Windows.Forms.CheckBox();
            this.chkTls = new System.Windows.Forms.CheckBox();
            this.chkSsl3 = new System.Windows.Forms.CheckBox();
            this.chkVerbose = new System.Windows.Forms.CheckBox();
            this.pnlControls.SuspendLayout();
            this.tabExcluded.SuspendLayout();
            this.tabAuth.SuspendLayout();
            this.tabOWA.SuspendLayout();
            this.tabServer.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabAdvanced.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlControls
            // 
            this.pnlControls.Controls.Add(this.lblAbout);
            this.pnlControls.Controls.Add(this.btnApply);
            this.pnlControls.Controls.Add(this.btnCancel);
            this.pnlControls.Controls.Add(this.btnClose);
            this.pnlControls.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.pnlControls.Location = new System.Drawing.Point(0, 338);
            this.pnlControls.Name = "pnlControls";
            this.pnlControls.Size = new System.Drawing.Size(570, 45);
            this.pnlControls.TabIndex = 1;
            // 
            // lblAbout
            // 
            this.lblAbout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.lblAbout.Location = new System.Drawing.Point(280, 10);
            this.lblAbout.Name = "lblAbout";
            this.lblAbout.Size = new System.Drawing.Size(278, 23);
            this.lblAbout.TabIndex = 3;
            this.lblAbout.Text = "Version a.b.c (C) Contoso Ltd 2011";
            this.lblAbout.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // btnApply
            // 
            this.btnApply.Location = new System.Drawing.Point(199, 10);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 23);
            this.btnApply.TabIndex = 2;
            this.btnApply.Text = "Apply";
            this.btnApply.UseVisualStyleBackColor = true;
            this.btnApply.Click += new System.EventHandler(this.BtnApplyClick);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(106, 10);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 1;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.BtnCancelClick);
            // 
            // btnClose
            // 
            this.btnClose.Location = new System.Drawing.Point(12, 10);
            this.btnClose.Name = "btnClose";
            this.btnClose.Size = new System.Drawing.Size(75, 23);
            this.btnClose.TabIndex = 0;
            this.btnClose.Text = "OK";
            this.btnClose.UseVisualStyleBackColor = true;
            this.btnClose.Click += new System.EventHandler(this.BtnCloseClick);
            // 
            // tabExcluded
            // 
            this.tabExcluded.Controls.Add(this.txtExcludedIPs);
            this.tabExcluded.Controls.Add(this.txtExcluded);
            this.tabExcluded.Controls.Add(this.drpIncludeIPs);
            this.tabExcluded.Controls.Add(this.lblExcluded);
            this.tabExcluded.Location = new System.Drawing.Point(4, 22);
            this.tabExcluded.Name = "tabExcluded";
            this.tabExcluded.Size = new System.Drawing.Size(562, 306);
            this.tabExcluded.TabIndex = 3;
            this.tabExcluded.Text = "Excluded";
            this.tabExcluded.UseVisualStyleBackColor = true;
            // 
            // txtExcludedIPs
            // 
            this.txtExcludedIPs.AcceptsReturn = true;
            this.txtExcludedIPs.Location = new System.Drawing.Point(12, 141);
            this.txtExcludedIPs.Multiline = true;
            this.txtExcludedIPs.Name = "txtExcludedIPs";
            this.txtExcludedIPs.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.txtExcludedIPs.Size = new System.Drawing.Size(270, 70);
            this.txtExcludedIPs.TabIndex = 3;
            // 
            // txtExcluded
            // 
            this.txtExcluded.AcceptsReturn = true;
            this.txtExcluded.Location = new System.Drawing.Point(12, 33);
            this.txtExcluded.Multiline = true;
            this.txtExcluded.Name = "txtExcluded";
            this.txtExcluded.Size = new System.Drawing.Size(340, 73);
            this.txtExcluded.TabIndex = 1;
            // 
            // drpIncludeIPs
            // 
            this.drpIncludeIPs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.drpIncludeIPs.FormattingEnabled = true;
            this.drpIncludeIPs.Items.AddRange(new object[] {
            "Exclude IP addresses below",
            "Only include IP addresses below"});
            this.drpIncludeIPs.Location = new System.Drawing.Point(12, 113);
            this.drpIncludeIPs.Name = "drpIncludeIPs";
            this.drpIncludeIPs.Size = new System.Drawing.Size(270, 21);
            this.drpIncludeIPs.TabIndex = 2;
            // 
            // lblExcluded
            // 
            this.lblExcluded.AutoSize = true;
            this.lblExcluded.Location = new System.Drawing.Point(9, 16);
            this.lblExcluded.Name = "lblExcluded";
            this.lblExcluded.Size = new System.Drawing.Size(84, 13);
            this.lblExcluded.TabIndex = 0;
            this.lblExcluded.Text = "Excluded Paths:";
            // 
            // tabAuth
            // 
            this.tabAuth.Controls.Add(this.lnkUserAttrs);
            this.tabAuth.Controls.Add(this.lblUserAttrs);
            this.tabAuth.Controls.Add(this.chkPassword);
            this.tabAuth.Controls.Add(this.chkPush);
            this.tabAuth.Controls.Add(this.chkForceChangePIN);
            this.tabAuth.Controls.Add(this.chkShowChangePIN);
            this.tabAuth.Controls.Add(this.chkShowPinpad);
            this.tabAuth.Controls.Add(this.chkShowMessage);
            this.tabAuth.Controls.Add(this.chkAutoGenerate);
            this.tabAuth.Controls.Add(this.chkShowTuring);
            this.tabAuth.Controls.Add(this.label2);
            this.tabAuth.Controls.Add(this.chkIgnoreDomainSuffix);
            this.tabAuth.Controls.Add(this.chkIgnoreDomainPrefix);
            this.tabAuth.Controls.Add(this.chkFilterEnabled);
            this.tabAuth.Controls.Add(this.chkAllowNonPINsafe);
            this.tabAuth.Controls.Add(this.txtIdleTime);
            this.tabAuth.Controls.Add(this.lblIdleTime);
            this.tabAuth.Controls.Add(this.txtCookieSecretChangeInterval);
            this.tabAuth.Controls.Add(this.lblCookieSecret);
            this.tabAuth.Location = new System.Drawing.Point(4, 22);
            this.tabAuth.Name = "tabAuth";
            this.tabAuth.Size = new System.Drawing.Size(562, 306);
            this.tabAuth.TabIndex = 2;
            this.tabAuth.Text = "Authentication";
            this.tabAuth.UseVisualStyleBackColor = true;
            // 
            // lnkUserAttrs
            // 
            this.lnkUserAttrs.AutoSize = true;
            this.lnkUserAttrs.Location = new System.Drawing.Point(129, 230);
            this.lnkUserAttrs.Name = "lnkUserAttrs";
            this.lnkUserAttrs.Size = new System.Drawing.Size(55, 13);
            this.lnkUserAttrs.TabIndex = 18;
            this.lnkUserAttrs.TabStop = true;
            this.lnkUserAttrs.Text = "linkLabel1";
            this.lnkUserAttrs.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.UserAttrsClicked);
            // 
            // lblUserAttrs
            // 
            this.lblUserAttrs.AutoSize = true;
            this.lblUserAttrs.Location = new System.Drawing.Point(19, 230);
            this.lblUserAttrs.Name = "lblUserAttrs";
            this.lblUserAttrs.Size = new System.Drawing.Size(104, 13);
            this.lblUserAttrs.TabIndex = 17;
            this.lblUserAttrs.Text = "Username attributes:";
            // 
            // chkPassword
            // 
            this.chkPassword.AutoSize = true;
            this.chkPassword.Location = new System.Drawing.Point(19, 193);
            this.chkPassword.Name = "chkPassword";
            this.chkPassword.Size = new System.Drawing.Size(153, 17);
            this.chkPassword.TabIndex = 10;
            this.chkPassword.Text = "Check password on Sentry";
            this.chkPassword.UseVisualStyleBackColor = true;
            // 
            // chkPush
            // 
            this.chkPush.AutoSize = true;
            this.chkPush.Location = new System.Drawing.Point(195, 169);
            this.chkPush.Name = "chkPush";
            this.chkPush.Size = new System.Drawing.Size(50, 17);
            this.chkPush.TabIndex = 15;
            this.chkPush.Text = "Push";
            this.chkPush.UseVisualStyleBackColor = true;
            this.chkPush.CheckedChanged += new System.EventHandler(this.CheckUsePush);
            // 
            // chkForceChangePIN
            // 
            this.chkForceChangePIN.AutoSize = true;
            this.chkForceChangePIN.Location = new System.Drawing.Point(195, 192);
            this.chkForceChangePIN.Name = "chkForceChangePIN";
            this.chkForceChangePIN.Size = new System.Drawing.Size(205, 17);
            this.chkForceChangePIN.TabIndex = 16;
            this.chkForceChangePIN.Text = "Redirect to Change PIN on PIN expiry";
            this.chkForceChangePIN.UseVisualStyleBackColor = true;
            // 
            // chkShowChangePIN
            // 
            this.chkShowChangePIN.AutoSize = true;
            this.chkShowChangePIN.Location = new System.Drawing.Point(19, 169);
            this.chkShowChangePIN.Name = "chkShowChangePIN";
            this.chkShowChangePIN.Size = new System.Drawing.Size(133, 17);
            this.chkShowChangePIN.TabIndex = 9;
            this.chkShowChangePIN.Text = "Show Change PIN link";
            this.chkShowChangePIN.UseVisualStyleBackColor = true;
            // 
            // chkShowPinpad
            // 
            this.chkShowPinpad.AutoSize = true;
            this.chkShowPinpad.Location = new System.Drawing.Point(195, 122);
            this.chkShowPinpad.Name = "chkShowPinpad";
            this.chkShowPinpad.Size = new System.Drawing.Size(89, 17);
            this.chkShowPinpad.TabIndex = 13;
            this.chkShowPinpad.Text = "Show Pinpad";
            this.chkShowPinpad.UseVisualStyleBackColor = true;
            this.chkShowPinpad.CheckedChanged += new System.EventHandler(this.CheckShowPinpad);
            // 
            // chkShowMessage
            // 
            this.chkShowMessage.AutoSize = true;
            this.chkShowMessage.Location = new System.Drawing.Point(195, 100);
            this.chkShowMessage.Name = "chkShowMessage";
            this.chkShowMessage.Size = new System.Drawing.Size(155, 17);
            this.chkShowMessage.TabIndex = 12;
            this.chkShowMessage.Text = "Show Message on-demand";
            this.chkShowMessage.UseVisualStyleBackColor = true;
            this.chkShowMessage.CheckedChanged += new System.EventHandler(this.CheckShowMessage);
            // 
            // chkAutoGenerate
            // 
            this.chkAutoGenerate.AutoSize = true;
            this.chkAutoGenerate.Location = new System.Drawing.Point(195, 145);
            this.chkAutoGenerate.Name = "chkAutoGenerate";
            this.chkAutoGenerate.Size = new System.Drawing.Size(108, 17);
            this.chkAutoGenerate.TabIndex = 14;
            this.chkAutoGenerate.Text = "Auto-show Image";
            this.chkAutoGenerate.UseVisualStyleBackColor = true;
            // 
            // chkShowTuring
            // 
            this.chkShowTuring.AutoSize = true;
            this.chkShowTuring.Location = new System.Drawing.Point(195, 76);
            this.chkShowTuring.Name = "chkShowTuring";
            this.chkShowTuring.Size = new System.Drawing.Size(124, 17);
            this.chkShowTuring.TabIndex = 11;
            this.chkShowTuring.Text = "Show TURing image";
            this.chkShowTuring.UseVisualStyleBackColor = true;
            this.chkShowTuring.CheckedChanged += new System.EventHandler(this.CheckShowTuring);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(237, 13);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(33, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "hours";
            // 
            // chkIgnoreDomainSuffix
            // 
            this.chkIgnoreDomainSuffix.AutoSize = true;
            this.chkIgnoreDomainSuffix.Location = new System.Drawing.Point(19, 145);
            this.chkIgnoreDomainSuffix.Name = "chkIgnoreDomainSuffix";
            this.chkIgnoreDomainSuffix.Size = new System.Drawing.Size(124, 17);
            this.chkIgnoreDomainSuffix.TabIndex = 8;
            this.chkIgnoreDomainSuffix.Text = "Ignore Domain Suffix";
            this.chkIgnoreDomainSuffix.UseVisualStyleBackColor = true;
            // 
            // chkIgnoreDomainPrefix
            // 
            this.chkIgnoreDomainPrefix.AutoSize = true;
            this.chkIgnoreDomainPrefix.Location = new System.Drawing.Point(19, 122);
            this.chkIgnoreDomainPrefix.Name = "chkIgnoreDomainPrefix";
            this.chkIgnoreDomainPrefix.Size = new System.Drawing.Size(124, 17);
            this.chkIgnoreDomainPrefix.TabIndex = 7;
            this.chkIgnoreDomainPrefix.Text = "Ignore Domain Prefix";
            this.chkIgnoreDomainPrefix.UseVisualStyleBackColor = true;
            // 
            // chkFilterEnabled
            // 
            this.chkFilterEnabled.AutoSize = true;
            this.chkFilterEnabled.Location = new System.Drawing.Point(19, 99);
            this.chkFilterEnabled.Name = "chkFilterEnabled";
            this.chkFilterEnabled.Size = new System.Drawing.Size(90, 17);
            this.chkFilterEnabled.TabIndex = 6;
            this.chkFilterEnabled.Text = "Filter Enabled";
            this.chkFilterEnabled.UseVisualStyleBackColor = true;
            // 
            // chkAllowNonPINsafe
            // 
            this.chkAllowNonPINsafe.AutoSize = true;
            this.chkAllowNonPINsafe.Location = new System.Drawing.Point(19, 76);
            this.chkAllowNonPINsafe.Name = "chkAllowNonPINsafe";
            this.chkAllowNonPINsafe.Size = new System.Drawing.Size(143, 17);
            this.chkAllowNonPINsafe.TabIndex = 5;
            this.chkAllowNonPINsafe.Text = "Allow non-PINsafe Users";
            this.chkAllowNonPINsafe.UseVisualStyleBackColor = true;
            this.chkAllowNonPINsafe.CheckedChanged += new System.EventHandler(this.AllowNonPINsafeCheckedChanged);
            // 
            // txtIdleTime
            // 
            this.txtIdleTime.Location = new System.Drawing.Point(146, 39);
            this.txtIdleTime.Mask = "00000";
            this.txtIdleTime.Name = "txtIdleTime";
            this.txtIdleTime.PromptChar = ' ';
            this.txtIdleTime.Size = new System.Drawing.Size(75, 20);
            this.txtIdleTime.TabIndex = 4;
            this.txtIdleTime.ValidatingType = typeof(int);
            // 
            // lblIdleTime
            // 
            this.lblIdleTime.AutoSize = true;
            this.lblIdleTime.Location = new System.Drawing.Point(49, 42);
            this.lblIdleTime.Name = "lblIdleTime";
            this.lblIdleTime.Size = new System.Drawing.Size(83, 13);
            this.lblIdleTime.TabIndex = 3;
            this.lblIdleTime.Text = "Idle Time (mins):";
            // 
            // txtCookieSecretChangeInterval
            // 
            this.txtCookieSecretChangeInterval.Location = new System.Drawing.Point(146, 10);
            this.txtCookieSecretChangeInterval.Name = "txtCookieSecretChangeInterval";
            this.txtCookieSecretChangeInterval.Size = new System.Drawing.Size(75, 20);
            this.txtCookieSecretChangeInterval.TabIndex = 1;
            // 
            // lblCookieSecret
            // 
            this.lblCookieSecret.AutoSize = true;
            this.lblCookieSecret.Location = new System.Drawing.Point(16, 12);
            this.lblCookieSecret.Name = "lblCookieSecret";
            this.lblCookieSecret.Size = new System.Drawing.Size(117, 13);
            this.lblCookieSecret.TabIndex = 0;
            this.lblCookieSecret.Text = "Cookie Secret Change:";
            // 
            // tabOWA
            // 
            this.tabOWA.Controls.Add(this.txtChangePinUrl);
            this.tabOWA.Controls.Add(this.lblCPPath);
            this.tabOWA.Controls.Add(this.txtAuthUrl);
            this.tabOWA.Controls.Add(this.txtLogoffPath);
            this.tabOWA.Controls.Add(this.txtLogonPath);
            this.tabOWA.Controls.Add(this.txtOWAPath);
            this.tabOWA.Controls.Add(this.txtOWAServer);
            this.tabOWA.Controls.Add(this.lblAuthUrl);
            this.tabOWA.Controls.Add(this.lblLogoff);
            this.tabOWA.Controls.Add(this.lblLogon);
            this.tabOWA.Controls.Add(this.lblPath);
            this.tabOWA.Controls.Add(this.label1);
            this.tabOWA.Location = new System.Drawing.Point(4, 22);
            this.tabOWA.Name = "tabOWA";
            this.tabOWA.Padding = new System.Windows.Forms.Padding(3);
            this.tabOWA.Size = new System.Drawing.Size(562, 306);
            this.tabOWA.TabIndex = 1;
            this.tabOWA.Text = "OWA";
            this.tabOWA.UseVisualStyleBackColor = true;
            // 
            // txtChangePinUrl
            // 
            this.txtChangePinUrl.Location = new System.Drawing.Point(110, 148);
            this.txtChangePinUrl.Name = "txtChangePinUrl";
            this.txtChangePinUrl.Size = new System.Drawing.Size(274, 20);
            this.txtChangePinUrl.TabIndex = 11;
            // 
            // lblCPPath
            // 
            this.lblCPPath.AutoSize = true;
            this.lblCPPath.Location = new System.Drawing.Point(11, 151);
            this.lblCPPath.Name = "lblCPPath";
            this.lblCPPath.Size = new System.Drawing.Size(93, 13);
            this.lblCPPath.TabIndex = 10;
            this.lblCPPath.Text = "Change PIN URL:";
            // 
            // txtAuthUrl
            // 
            this.txtAuthUrl.Location = new System.Drawing.Point(110, 121);
            this.txtAuthUrl.Name = "txtAuthUrl";
            this.txtAuthUrl.Size = new System.Drawing.Size(274, 20);
            this.txtAuthUrl.TabIndex = 9;
            // 
            // txtLogoffPath
            // 
            this.txtLogoffPath.Location = new System.Drawing.Point(110, 94);
            this.txtLogoffPath.Name = "txtLogoffPath";
            this.txtLogoffPath.Size = new System.Drawing.Size(274, 20);
            this.txtLogoffPath.TabIndex = 7;
            // 
            // txtLogonPath
            // 
            this.txtLogonPath.Location = new System.Drawing.Point(110, 67);
            this.txtLogonPath.Name = "txtLogonPath";
            this.txtLogonPath.Size = new System.Drawing.Size(274, 20);
            this.txtLogonPath.TabIndex = 5;
            // 
            // txtOWAPath
            // 
            this.txtOWAPath.Location = new System.Drawing.Point(110, 40);
            this.txtOWAPath.Name = "txtOWAPath";
            this.txtOWAPath.Size = new System.Drawing.Size(274, 20);
            this.txtOWAPath.TabIndex = 3;
            // 
            // txtOWAServer
            // 
            this.txtOWAServer.Location = new System.Drawing.Point(110, 12);
            this.txtOWAServer.Name = "txtOWAServer";
            this.txtOWAServer.Size = new System.Drawing.Size(274, 20);
            this.txtOWAServer.TabIndex = 1;
            // 
            // lblAuthUrl
            // 
            this.lblAuthUrl.AutoSize = true;
            this.lblAuthUrl.Location = new System.Drawing.Point(44, 124);
            this.lblAuthUrl.Name = "lblAuthUrl";
            this.lblAuthUrl.Size = new System.Drawing.Size(60, 13);
            this.lblAuthUrl.TabIndex = 8;
            this.lblAuthUrl.Text = "Auth. URL:";
            // 
            // lblLogoff
            // 
            this.lblLogoff.AutoSize = true;
            this.lblLogoff.Location = new System.Drawing.Point(39, 97);
            this.lblLogoff.Name = "lblLogoff";
            this.lblLogoff.Size = new System.Drawing.Size(65, 13);
            this.lblLogoff.TabIndex = 6;
            this.lblLogoff.Text = "Logoff Path:";
            // 
            // lblLogon
            // 
            this.lblLogon.AutoSize = true;
            this.lblLogon.Location = new System.Drawing.Point(39, 71);
            this.lblLogon.Name = "lblLogon";
            this.lblLogon.Size = new System.Drawing.Size(65, 13);
            this.lblLogon.TabIndex = 4;
            this.lblLogon.Text = "Logon Path:";
            // 
            // lblPath
            // 
            this.lblPath.AutoSize = true;
            this.lblPath.Location = new System.Drawing.Point(43, 43);
            this.lblPath.Name = "lblPath";
            this.lblPath.Size = new System.Drawing.Size(61, 13);
            this.lblPath.TabIndex = 2;
            this.lblPath.Text = "OWA Path:";
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(38, 15);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(66, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Server URL:";
            // 
            // tabServer
            // 
            this.tabServer.Controls.Add(this.btnServers);
            this.tabServer.Controls.Add(this.txtSecret2);
            this.tabServer.Controls.Add(this.txtSecret);
            this.tabServer.Controls.Add(this.txtContext);
            this.tabServer.Controls.Add(this.txtServer);
            this.tabServer.Controls.Add(this.lblSecret2);
            this.tabServer.Controls.Add(this.chkSelfSigned);
            this.tabServer.Controls.Add(this.chkSecure);
            this.tabServer.Controls.Add(this.lblSecret);
            this.tabServer.Controls.Add(this.lblContext);
            this.tabServer.Controls.Add(this.txtPort);
            this.tabServer.Controls.Add(this.lblPort);
            this.tabServer.Controls.Add(this.lblServer);
            this.tabServer.Location = new System.Drawing.Point(4, 22);
            this.tabServer.Name = "tabServer";
            this.tabServer.Padding = new System.Windows.Forms.Padding(3);
            this.tabServer.Size = new System.Drawing.Size(562, 306);
            this.tabServer.TabIndex = 0;
            this.tabServer.Text = "Sentry";
            this.tabServer.UseVisualStyleBackColor = true;
            // 
            // btnServers
            // 
            this.btnServers.Location = new System.Drawing.Point(449, 226);
            this.btnServers.Name = "btnServers";
            this.btnServers.Size = new System.Drawing.Size(75, 23);
            this.btnServers.TabIndex = 18;
            this.btnServers.Text = "More...";
            this.btnServers.UseVisualStyleBackColor = true;
            this.btnServers.Click += new System.EventHandler(this.BtnServersClick);
            // 
            // txtSecret2
            // 
            this.txtSecret2.Location = new System.Drawing.Point(102, 155);
            this.txtSecret2.Name = "txtSecret2";
            this.txtSecret2.PasswordChar = '*';
            this.txtSecret2.Size = new System.Drawing.Size(140, 20);
            this.txtSecret2.TabIndex = 11;
            // 
            // txtSecret
            // 
            this.txtSecret.Location = new System.Drawing.Point(102, 129);
            this.txtSecret.Name = "txtSecret";
            this.txtSecret.PasswordChar = '*';
            this.txtSecret.Size = new System.Drawing.Size(140, 20);
            this.txtSecret.TabIndex = 9;
            // 
            // txtContext
            // 
            this.txtContext.Location = new System.Drawing.Point(102, 79);
            this.txtContext.Name = "txtContext";
            this.txtContext.Size = new System.Drawing.Size(100, 20);
            this.txtContext.TabIndex = 6;
            // 
            // txtServer
            // 
            this.txtServer.Location = new System.Drawing.Point(102, 22);
            this.txtServer.Name = "txtServer";
            this.txtServer.Size = new System.Drawing.Size(140, 20);
            this.txtServer.TabIndex = 2;
            // 
            // lblSecret2
            // 
            this.lblSecret2.AutoSize = true;
            this.lblSecret2.Location = new System.Drawing.Point(16, 158);
            this.lblSecret2.Name = "lblSecret2";
            this.lblSecret2.Size = new System.Drawing.Size(79, 13);
            this.lblSecret2.TabIndex = 10;
            this.lblSecret2.Text = "Confirm Secret:";
            // 
            // chkSelfSigned
            // 
            this.chkSelfSigned.AutoSize = true;
            this.chkSelfSigned.Location = new System.Drawing.Point(101, 184);
            this.chkSelfSigned.Name = "chkSelfSigned";
            this.chkSelfSigned.Size = new System.Drawing.Size(167, 17);
            this.chkSelfSigned.TabIndex = 12;
            this.chkSelfSigned.Text = "Accept self-signed certificates";
            this.chkSelfSigned.UseVisualStyleBackColor = true;
            // 
            // chkSecure
            // 
            this.chkSecure.AutoSize = true;
            this.chkSecure.Location = new System.Drawing.Point(102, 106);
            this.chkSecure.Name = "chkSecure";
            this.chkSecure.Size = new System.Drawing.Size(68, 17);
            this.chkSecure.TabIndex = 7;
            this.chkSecure.Text = "Use SSL";
            this.chkSecure.UseVisualStyleBackColor = true;
            // 
            // lblSecret
            // 
            this.lblSecret.AutoSize = true;
            this.lblSecret.Location = new System.Drawing.Point(54, 132);
            this.lblSecret.Name = "lblSecret";
            this.lblSecret.Size = new System.Drawing.Size(41, 13);
            this.lblSecret.TabIndex = 8;
            this.lblSecret.Text = "Secret:";
            // 
            // lblContext
            // 
            this.lblContext.AutoSize = true;
            this.lblContext.Location = new System.Drawing.Point(49, 83);
            this.lblContext.Name = "lblContext";
            this.lblContext.Size = new System.Drawing.Size(46, 13);
            this.lblContext.TabIndex = 5;
            this.lblContext.Text = "Context:";
            // 
            // txtPort
            // 
            this.txtPort.Location = new System.Drawing.Point(102, 52);
            this.txtPort.Mask = "00000";
            this.txtPort.Name = "txtPort";
            this.txtPort.PromptChar = ' ';
            this.txtPort.Size = new System.Drawing.Size(58, 20);
            this.txtPort.TabIndex = 4;
            this.txtPort.ValidatingType = typeof(int);
            // 
            // lblPort
            // 
            this.lblPort.AutoSize = true;
            this.lblPort.Location = new System.Drawing.Point(67, 52);
            this.lblPort.Name = "lblPort";
            this.lblPort.Size = new System.Drawing.Size(29, 13);
            this.lblPort.TabIndex = 3;
            this.lblPort.Text = "Port:";
            // 
            // lblServer
            // 
            this.lblServer.AutoSize = true;
            this.lblServer.Location = new System.Drawing.Point(8, 25);
            this.lblServer.Name = "lblServer";
            this.lblServer.Size = new System.Drawing.Size(87, 13);
            this.lblServer.TabIndex = 1;
            this.lblServer.Text = "Server Name/IP:";
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabServer);
            this.tabControl.Controls.Add(this.tabOWA);
            this.tabControl.Controls.Add(this.tabAuth);
            this.tabControl.Controls.Add(this.tabExcluded);
            this.tabControl.Controls.Add(this.tabAdvanced);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Top;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(570, 332);
            this.tabControl.TabIndex = 0;
            // 
            // tabAdvanced
            // 
            this.tabAdvanced.Controls.Add(this.chkVerbose);
            this.tabAdvanced.Controls.Add(this.chkLogging);
            this.tabAdvanced.Controls.Add(this.btnTest);
            this.tabAdvanced.Controls.Add(this.listHeaders);
            this.tabAdvanced.Controls.Add(this.label7);
            this.tabAdvanced.Controls.Add(this.txtTestUser);
            this.tabAdvanced.Controls.Add(this.label6);
            this.tabAdvanced.Controls.Add(this.txtUserAgent);
            this.tabAdvanced.Controls.Add(this.label5);
            this.tabAdvanced.Controls.Add(this.groupBox2);
            this.tabAdvanced.Controls.Add(this.groupBox1);
            this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabAdvanced.Name = "tabAdvanced";
            this.tabAdvanced.Size = new System.Drawing.Size(562, 306);
            this.tabAdvanced.TabIndex = 4;
            this.tabAdvanced.Text = "Advanced";
            this.tabAdvanced.UseVisualStyleBackColor = true;
            // 
            // chkLogging
            // 
            this.chkLogging.AutoSize = true;
            this.chkLogging.Location = new System.Drawing.Point(15, 248);
            this.chkLogging.Name = "chkLogging";
            this.chkLogging.Size = new System.Drawing.Size(223, 17);
            this.chkLogging.TabIndex = 15;
            this.chkLogging.Text = "Logging enabled. (Logs are located in %s)";
            this.chkLogging.UseVisualStyleBackColor = true;
            this.chkLogging.CheckedChanged += new System.EventHandler(this.chkLogging_CheckedChanged);
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(417, 198);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(84, 37);
            this.btnTest.TabIndex = 14;
            this.btnTest.Text = "Test Settings";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.BtnTestClick);
            // 
            // listHeaders
            // 
            this.listHeaders.FormattingEnabled = true;
            this.listHeaders.Location = new System.Drawing.Point(8, 199);
            this.listHeaders.Name = "listHeaders";
            this.listHeaders.SelectionMode = System.Windows.Forms.SelectionMode.MultiSimple;
            this.listHeaders.Size = new System.Drawing.Size(373, 43);
            this.listHeaders.TabIndex = 13;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(11, 183);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(88, 13);
            this.label7.TabIndex = 12;
            this.label7.Text = "Custom Headers:";
            // 
            // txtTestUser
            // 
            this.txtTestUser.Location = new System.Drawing.Point(401, 160);
            this.txtTestUser.Name = "txtTestUser";
            this.txtTestUser.Size = new System.Drawing.Size(117, 20);
            this.txtTestUser.TabIndex = 11;
            this.txtTestUser.Text = "admin";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(414, 144);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(56, 13);
            this.label6.TabIndex = 10;
            this.label6.Text = "Test User:";
            // 
            // txtUserAgent
            // 
            this.txtUserAgent.Location = new System.Drawing.Point(8, 160);
            this.txtUserAgent.Name = "txtUserAgent";
            this.txtUserAgent.Size = new System.Drawing.Size(372, 20);
            this.txtUserAgent.TabIndex = 6;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(11, 144);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(93, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "User Agent String:";
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.txtProxy);
            this.groupBox2.Controls.Add(this.lblProxy);
            this.groupBox2.Controls.Add(this.drpProxyType);
            this.groupBox2.Location = new System.Drawing.Point(144, 13);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(357, 119);
            this.groupBox2.TabIndex = 3;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Web Proxy Settings";
            // 
            // txtProxy
            // 
            this.txtProxy.Location = new System.Drawing.Point(19, 80);
            this.txtProxy.Name = "txtProxy";
            this.txtProxy.Size = new System.Drawing.Size(316, 20);
            this.txtProxy.TabIndex = 2;
            // 
            // lblProxy
            // 
            this.lblProxy.AutoSize = true;
            this.lblProxy.Location = new System.Drawing.Point(16, 64);
            this.lblProxy.Name = "lblProxy";
            this.lblProxy.Size = new System.Drawing.Size(70, 13);
            this.lblProxy.TabIndex = 1;
            this.lblProxy.Text = "Proxy Server:";
            // 
            // drpProxyType
            // 
            this.drpProxyType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.drpProxyType.FormattingEnabled = true;
            this.drpProxyType.Items.AddRange(new object[] {
            "None",
            "Automatic",
            "Manual"});
            this.drpProxyType.Location = new System.Drawing.Point(19, 20);
            this.drpProxyType.Name = "drpProxyType";
            this.drpProxyType.Size = new System.Drawing.Size(121, 21);
            this.drpProxyType.TabIndex = 0;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.chkTls12);
            this.groupBox1.Controls.Add(this.chkTls11);
            this.groupBox1.Controls.Add(this.chkTls);
            this.groupBox1.Controls.Add(this.chkSsl3);
            this.groupBox1.Location = new System.Drawing.Point(8, 13);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(101, 119);
            this.groupBox1.TabIndex = 2;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "SSL Protocols";
            // 
            // chkTls12
            // 
            this.chkTls12.AutoSize = true;
            this.chkTls12.Location = new System.Drawing.Point(6, 89);
            this.chkTls12.Name = "chkTls12";
            this.chkTls12.Size = new System.Drawing.Size(64, 17);
            this.chkTls12.TabIndex = 3;
            this.chkTls12.Text = "TLS 1.2";
            this.chkTls12.UseVisualStyleBackColor = true;
            // 
            // chkTls11
            // 
            this.chkTls11.AutoSize = true;
            this.chkTls11.Location = new System.Drawing.Point(7, 66);
            this.chkTls11.Name = "chkTls11";
            this.chkTls11.Size = new System.Drawing.Size(64, 17);
            this.chkTls11.TabIndex = 2;
            this.chkTls11.Text = "TLS 1.1";
            this.chkTls11.UseVisualStyleBackColor = true;
            // 
            // chkTls
            // 
            this.chkTls.AutoSize = true;
            this.chkTls.Location = new System.Drawing.Point(7, 43);
            this.chkTls.Name = "chkTls";
            this.chkTls.Size = new System.Drawing.Size(64, 17);
            this.chkTls.TabIndex = 1;
            this.chkTls.Text = "TLS 1.0";
            this.chkTls.UseVisualStyleBackColor = true;
            // 
            // chkSsl3
            // 
            this.chkSsl3.AutoSize = true;
            this.chkSsl3.Location = new System.Drawing.Point(7, 20);
            this.chkSsl3.Name = "chkSsl3";
            this.chkSsl3.Size = new System.Drawing.Size(61, 17);
            this.chkSsl3.TabIndex = 0;
            this.chkSsl3.Text = "SSL v3";
            this.chkSsl3.UseVisualStyleBackColor = true;
            // 
            // chkVerbose
            // 
            this.chkVerbose.AutoSize = true;
            this.chkVerbose.Location = new System.Drawing.Point(15, 272);
            this.chkVerbose.Name = "chkVerbose";
            this.chkVerbose.Size = new System.Drawing.Size(102, 17);
            this.chkVerbose.TabIndex = 16;
            this.chkVerbose.Text = "Verbose logging";
            this.chkVerbose.UseVisualStyleBackColor = true;
            // 
            // ConfigForm
            // 
            this.AcceptButton = this.btnClose;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(570, 383);
            this.Controls.Add(this.pnlControls);
            this.Controls.Add(this.tabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConfigForm";
            this.Text = "Contoso OWA filter configuration";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.ConfigFormFormClosing);
            this.Load += new System.EventHandler(this.ConfigForm_Load);
            this.Shown += new System.EventHandler(this.ConfigFormShow);
            this.pnlControls.ResumeLayout(false);
            this.tabExcluded.ResumeLayout(false);
            this.tabExcluded.PerformLayout();
            this.tabAuth.ResumeLayout(false);
            this.tabAuth.PerformLayout();
            this.tabOWA.ResumeLayout(false);
            this.tabOWA.PerformLayout();
            this.tabServer.ResumeLayout(false);
            this.tabServer.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabAdvanced.ResumeLayout(false);
            this.tabAdvanced.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);

        }

        private Panel pnlControls;
        private Button btnCancel;
        private Button btnClose;
        private Button btnApply;
        private TabPage tabExcluded;
        private TextBox txtExcludedIPs;
        private TextBox txtExcluded;
        private ComboBox drpIncludeIPs;
        private Label lblExcluded;
        private TabPage tabAuth;
        private CheckBox chkFilterEnabled;
        private CheckBox chkAllowNonPINsafe;
        private MaskedTextBox txtIdleTime;
        private Label lblIdleTime;
        private TextBox txtCookieSecretChangeInterval;
        private Label lblCookieSecret;
        private TabPage tabOWA;
        private TextBox txtAuthUrl;
        private TextBox txtLogoffPath;
        private TextBox txtLogonPath;
        private TextBox txtOWAPath;
        private TextBox txtOWAServer;
        private Label lblAuthUrl;
        private Label lblLogoff;
        private Label lblLogon;
        private Label lblPath;
        private Label label1;
        private TabPage tabServer;
        private TextBox txtSecret2;
        private TextBox txtSecret;
        private TextBox txtContext;
        private TextBox txtServer;
        private Label lblSecret2;
        private CheckBox chkSelfSigned;
        private CheckBox chkSecure;
        private Label lblSecret;
        private Label lblContext;
        private MaskedTextBox txtPort;
        private Label lblPort;
        private Label lblServer;
        private TabControl tabControl;
        private Button btnServers;
        private CheckBox chkIgnoreDomainSuffix;
        private CheckBox chkIgnoreDomainPrefix;
        private Label label2;
        private CheckBox chkAutoGenerate;
        private CheckBox chkShowTuring;
        private CheckBox chkShowMessage;
        private CheckBox chkShowPinpad;
        private CheckBox chkForceChangePIN;
        private CheckBox chkShowChangePIN;
        private Label lblAbout;
        private TextBox txtChangePinUrl;
        private Label lblCPPath;
        private TabPage tabAdvanced;
        private Button btnTest;
        private ListBox listHeaders;
        private Label label7;
        private TextBox txtTestUser;
        private Label label6;
        private TextBox txtUserAgent;
        private Label label5;
        private GroupBox groupBox2;
        private TextBox txtProxy;
        private Label lblProxy;
        private ComboBox drpProxyType;
        private GroupBox groupBox1;
        private CheckBox chkTls12;
        private CheckBox chkTls11;
        private CheckBox chkTls;
        private CheckBox chkSsl3;
        private CheckBox chkPush;
        private CheckBox chkPassword;
        private CheckBox chkLogging;
        private LinkLabel lnkUserAttrs;
        private Label lblUserAttrs;
        private CheckBox chkVerbose;
    }
}
