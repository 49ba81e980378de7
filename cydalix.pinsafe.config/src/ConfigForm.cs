/*
 * Edits one shared SwivelSettings object held in two files: configFile and owaConfigFile, the
 * web.config under the OWA folder. On Load the file paths are resolved and LoadSettings makes sure
 * both files exist. On Shown, SetValues reloads the settings and fills every control. CheckValues
 * copies the controls back into the settings and reports whether anything differs, and
 * SaveSettings then writes both files. Closing goes through AllowExit, which asks about unsaved
 * edits or offers a web server restart. The fields 'dirty', 'settingsChanged' and activeServerId
 * carry state between these steps, and ServersForm calls back into AddServer, DeleteServer and
 * ActiveServerId.
 */
using System;
using System.Net;
using System.Windows.Forms;
using System.Globalization;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Linq;
using com.cydalix.pinsafe;
using InstallUtils;
using Debug = com.cydalix.pinsafe.Debug;

namespace cydalix.pinsafe.config
{
    public partial class ConfigForm : Form
    {
        /// <summary>
        /// Backing field for OwaLocation. Assign through the property so owaConfigFile stays in
        /// step; for example "C:\owa" gives "C:\owa\web.config".
        /// </summary>
        private string owaLocation;
        public string OwaLocation
        {
            get { return owaLocation; }
            set
            {
                owaLocation = value;
                owaConfigFile = owaLocation + "\\web.config";
            }
        }

        /// <summary>
        /// Primary settings file. ConfigForm_Load sets it to SwivelSettings.DefaultConfigLocation
        /// when it is empty.
        /// </summary>
        private string configFile;
        private string owaConfigFile;

        /// <summary>
        /// Tries configFile first, then owaConfigFile alone, then defaults. When configFile loads,
        /// owaConfigFile is passed to UpdateSettings if it exists, or is created from the loaded
        /// settings if not.
        /// </summary>
        private void LoadSettings()
        {
            bool loaded = false;

            if (File.Exists(configFile) && settings.LoadSettings(configFile))
            {
                if (File.Exists(owaConfigFile))
                {
                    settings.UpdateSettings(owaConfigFile);
                }
                else
                {
                    settings.SaveSettings(owaConfigFile, false);
                }
                loaded = true;
            }

            // Reached only when configFile is missing or failed to load. In that case configFile
            // is not written here.
            if (!loaded && File.Exists(owaConfigFile) && settings.LoadSettings(owaConfigFile))
            {
                loaded = true;
            }

            // Neither file loaded, so defaults are written to both files and the next run finds
            // configFile.
            if (!loaded)
            {
                settings.SetDefaults();
                settings.SaveSettings(configFile, true);
                settings.SaveSettings(owaConfigFile, false);
            }

        }

        /// <summary>
        /// settingsChanged is set after a successful save and read by AllowExit. 'dirty' marks
        /// edits that are already copied into 'settings' but not saved, which comparing controls
        /// against settings would no longer detect.
        /// </summary>
        private bool settingsChanged;
        private bool dirty;
        /// <summary>
        /// The one settings instance that every method reads from and writes into. The controls are
        /// compared against it, not against the files.
        /// </summary>
        private readonly SwivelSettings settings;

        public ConfigForm()
        {
            InitializeComponent();
            settingsChanged = false;
            settings = new SwivelSettings(false);
            // Created on first use in BtnServersClick and reused after that.
            serverForm = null;
            dirty = false;
        }

        /// <summary>
        /// When CheckValues reports no difference, nothing is written. When the write to configFile
        /// fails, owaConfigFile is left alone and neither flag changes. The result of the
        /// owaConfigFile write is not checked.
        /// </summary>
        private void SaveSettings()
        {
            if (!CheckValues())
            {
                return;
            }

            if (!settings.SaveSettings(configFile, true))
            {
                return;
            }

            settings.SaveSettings(owaConfigFile, false);
            settingsChanged = true;
            dirty = false;
        }

        void BtnApplyClick(object sender, EventArgs e)
        {
            SaveSettings();
        }

        /// <summary>
        /// After a successful save, CheckValues in AllowExit finds nothing pending, so closing goes
        /// straight to the restart offer.
        /// </summary>
        void BtnCloseClick(object sender, EventArgs e)
        {
            SaveSettings();
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Closes without saving. FormClosing runs AllowExit, so its prompts appear once.
        /// </summary>
        void BtnCancelClick(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// CheckValues returning true means the form holds edits that were never saved, so the user
        /// must confirm discarding them. When the user keeps them, 'dirty' keeps them counted as
        /// unsaved, because CheckValues has already copied them into the settings. When nothing is
        /// pending but an earlier save succeeded, the user is offered a web server restart, because
        /// the filter only picks up the saved files after a restart.
        /// </summary>
        private bool AllowExit()
        {
            // Check that changes haven't been made
            if (CheckValues())
            {
                DialogResult confirmResult = MessageBox.Show(Properties.Resources.Cancel_Change_Msg,
                    Properties.Resources.Cancel_Change_Title, MessageBoxButtons.YesNo);

                // The user chose to keep editing. The close is refused, and 'dirty' keeps the
                // copied edits counted as unsaved.
                if (confirmResult == DialogResult.No)
                {
                    dirty = true;
                    return false;
                }
            }
            else if (settingsChanged)
            {
                DialogResult confirmResult = MessageBox.Show(Properties.Resources.Restart_IIS_Msg,
                    Properties.Resources.Restart_IIS_Title, MessageBoxButtons.YesNo);

                if (confirmResult == DialogResult.Yes)
                {
                    ConfigForm.ResetIIS();
                }

                // Cleared whatever the answer, so the restart offer is not repeated until another
                // save succeeds.
                settingsChanged = false;
            }
            return true;
        }

        /// <summary>
        /// Runs for every way of closing (OK, Cancel, Esc, title bar). Setting e.Cancel keeps the
        /// form open.
        /// </summary>
        void ConfigFormFormClosing(object sender, FormClosingEventArgs e)
        {
            if (!AllowExit())
                e.Cancel = true;
        }

        /// <summary>
        /// Runs after Load, so SetValues sees resolved file paths. The label shows the assembly
        /// version, followed by the first AssemblyCopyrightAttribute text when one exists.
        /// </summary>
        void ConfigFormShow(object sender, EventArgs e)
        {
            SetValues();

            Assembly assem = Assembly.GetExecutingAssembly();
            string version = "Version " + assem.GetName().Version;
            object[] attribs = assem.GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
            if (attribs.Length > 0)
            {
                version += " " + ((AssemblyCopyrightAttribute)attribs[0]).Copyright;
            }

            lblAbout.Text = version;

        }

        /// <summary>
        /// Unlike LoadSettings, this prefers owaConfigFile over configFile before falling back to
        /// defaults. It also resets the active server to index 0.
        /// </summary>
        private void SetValues()
        {
            if (!settings.LoadSettings(owaConfigFile))
            {
                Debug.WriteLine("Unable to read settings from " + owaConfigFile);
                if (!settings.LoadSettings(configFile))
                {
                    Debug.WriteLine("Unable to read settings from " + configFile);
                    settings.SetDefaults();
                }
                else
                {
                    Debug.WriteLine("Settings read from " + configFile);
                }
            }
            else
            {
                Debug.WriteLine("Settings read from " + owaConfigFile);
            }

            activeServerId = 0;
            UpdateServer();

            txtOWAServer.Text = settings.TargetServer;
            txtOWAPath.Text = settings.OwaPath;
            txtLogonPath.Text = settings.LogonPath;
            txtLogoffPath.Text = settings.LogoffPath;
            txtAuthUrl.Text = settings.AuthPath;
            txtChangePinUrl.Text = settings.ChangePinPath;

            // Whole hours show as "24". A fractional value such as 1.5 shows as "1.5", which
            // CheckValues cannot parse, so it rewrites the box as "1" without flagging a change.
            txtCookieSecretChangeInterval.Text = settings.CookieSecretChangeInterval.TotalHours.ToString(CultureInfo.InvariantCulture);

            // The "00000" mask on txtIdleTime allows at most five digits.
            txtIdleTime.Text = settings.IdleTimeMins.ToString(CultureInfo.InvariantCulture);
            // Setting Checked raises AllowNonPINsafeCheckedChanged when the value differs, and
            // that handler also refreshes the link text.
            chkAllowNonPINsafe.Checked = settings.AllowNonPINsafeUsers;
            chkFilterEnabled.Checked = settings.FilterEnabled;
            chkIgnoreDomainPrefix.Checked = settings.IgnoreDomainPrefix;
            chkIgnoreDomainSuffix.Checked = settings.IgnoreDomainSuffix;

            // These assignments fire the Turing, message, pinpad and push handlers, so the
            // exclusion rules apply while loading. If ShowTURing and UsePush are both stored true,
            // checking Push last unchecks Turing, and the next CheckValues counts that as a
            // change.
            chkShowTuring.Checked = settings.ShowTURing;
            chkShowMessage.Checked = settings.ShowMessage;
            chkShowPinpad.Checked = settings.ShowPinpad;
            chkPush.Checked = settings.UsePush;
            chkPassword.Checked = settings.CheckPassword;

            chkAutoGenerate.Checked = settings.AutoShow;
            chkShowChangePIN.Checked = settings.ShowChangePin;
            chkForceChangePIN.Checked = settings.RedirectChangePin;

            // The link text holds the attributes string that CheckValues compares against
            // UserAttributesString.
            lnkUserAttrs.Text = settings.UserAttributesString;
            if (settings.AllowNonPINsafeUsers)
            {
                lblUserAttrs.Visible = true;
                lnkUserAttrs.Visible = true;
            }
            else
            {
                lblUserAttrs.Visible = false;
                lnkUserAttrs.Visible = false;
            }

            settings.CheckCurrentOWABuild(owaLocation);

            txtExcluded.Lines = settings.ExcludedPaths;
            // Index 0 is "Exclude IP addresses below" and index 1 is "Only include IP addresses
            // below", in the same order as the designer's items.
            drpIncludeIPs.SelectedIndex = settings.IncludeIPs ? 1 : 0;

            // One range per line, using ToString. CheckValues parses these lines back with
            // IPAddressRange.
            var allExcIPs = new string[settings.ExcludedIPs.Length];
            for (var i = 0; i < allExcIPs.Length; i++)
            {
                allExcIPs[i] = settings.ExcludedIPs[i].ToString();
            }

            txtExcludedIPs.Lines = allExcIPs;

            // Advanced tab
            chkSsl3.Checked = (settings.ClientTlsVersion & SecurityProtocolType.Ssl3) != 0;
            // Each box is checked when its flag bit is set in ClientTlsVersion.
            chkTls.Checked = (settings.ClientTlsVersion & SecurityProtocolType.Tls) != 0;
            chkTls11.Checked = (settings.ClientTlsVersion & SecurityProtocolType.Tls11) != 0;
            chkTls12.Checked = (settings.ClientTlsVersion & SecurityProtocolType.Tls12) != 0;

            // NONE maps to index 0, DEFAULT ("Automatic") to 1, and MANUAL to 2. Only MANUAL fills
            // txtProxy, and any other value leaves the dropdown as it is.
            switch (settings.WebProxyType)
            {
                case SwivelSettings.WebProxyTypes.DEFAULT:
                    drpProxyType.SelectedIndex = 1;
                    break;
                case SwivelSettings.WebProxyTypes.MANUAL:
                    drpProxyType.SelectedIndex = 2;
                    txtProxy.Text = settings.WebProxy;
                    break;
                case SwivelSettings.WebProxyTypes.NONE:
                    drpProxyType.SelectedIndex = 0;
                    break;
            }

            txtUserAgent.Text = settings.UserAgent;

            listHeaders.Items.Clear();
            // Shown as "key = value". CheckValues splits at the first '=' and trims, so "X-A = b"
            // returns as key "X-A" and value "b".
            foreach (var hdr in settings.WebHeaders.Select((header) => header.Key + " = " + header.Value))
            {
                listHeaders.Items.Add(hdr);
            }

            // An empty test user shows "admin", the same fallback BtnTestClick uses.
            txtTestUser.Text = string.IsNullOrEmpty(settings.TestUser) ? "admin" : settings.TestUser;


            // Logging state comes from the static Debug class, not from the settings files.
            chkLogging.Checked = Debug.Enabled;
            if (Debug.Enabled)
            {
                chkLogging.Text = "Logging enabled. (Logs are located in " + Debug.Location + ")";
                chkVerbose.Enabled = true;
                chkVerbose.Checked = Debug.Verbose;
            }
            else
            {
                chkLogging.Text = "Logging disabled";
                chkVerbose.Enabled = false;
            }
        }

        /// <summary>
        /// Copies each differing single-server field into the active ServerSettings entry and
        /// returns true if any field was copied. Port text that does not parse, such as a blank
        /// mask, is ignored.
        /// </summary>
        private bool CheckServer()
        {
            bool serverChanged = false;
            ServerSettings sv = settings.GetServer(activeServerId);

            if (String.CompareOrdinal(txtServer.Text, sv.Server) != 0)
            {
                sv.Server = txtServer.Text;
                serverChanged = true;
            }

            int port;
            if (Int32.TryParse(txtPort.Text, out port) && port != sv.Port)
            {
                sv.Port = port;
                serverChanged = true;
            }

            if (String.CompareOrdinal(txtContext.Text, sv.Context) != 0)
            {
                sv.Context = txtContext.Text;
                serverChanged = true;
            }

            if (String.CompareOrdinal(txtSecret.Text, sv.Secret) != 0)
            {
                // The secret is taken only when both boxes match. For example, "abc" with confirm
                // "abd" shows an error and keeps the old secret, while the other fields are still
                // copied.
                if (String.CompareOrdinal(txtSecret.Text, txtSecret2.Text) == 0)
                {
                    sv.Secret = txtSecret.Text;
                    serverChanged = true;
                }
                else
                {
                    MessageBox.Show(Properties.Resources.Secret_Mismatch_Msg, Properties.Resources.Error,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            if (chkSecure.Checked != sv.Ssl)
            {
                sv.Ssl = chkSecure.Checked;
                serverChanged = true;
            }

            if (chkSelfSigned.Checked != sv.AcceptSelfSigned)
            {
                sv.AcceptSelfSigned = chkSelfSigned.Checked;
                serverChanged = true;
            }

            return serverChanged;
        }

        /// <summary>
        /// Ordinal comparison, so a change in case alone counts. The method sets 'changed' but
        /// never clears it, so callers can chain calls on one flag.
        /// </summary>
        private static string CheckTextField(TextBox field, string oldValue, ref bool changed)
        {
            if (String.CompareOrdinal(field.Text, oldValue) != 0)
            {
                changed = true;
                return field.Text;
            }

            return oldValue;
        }

        /// <summary>
        /// Same pattern as CheckTextField: returns the box value, and sets 'changed' only when it
        /// differs from oldValue.
        /// </summary>
        private static bool CheckBoolField(CheckBox field, bool oldValue, ref bool changed)
        {
            if (field.Checked != oldValue)
            {
                changed = true;
                return field.Checked;
            }

            return oldValue;
        }

        /// <summary>
        /// Changes 'settings' even when the caller does not save, as in AllowExit. Callers rely on
        /// this: after one call the controls and settings match, which is why 'dirty' exists.
        /// </summary>
        private bool CheckValues()
        {
            // Starts from 'dirty' so edits copied earlier by BtnServersClick, or kept in
            // AllowExit, still count.
            bool changed = dirty;
            changed |= CheckServer();

            settings.TargetServer = CheckTextField(txtOWAServer, settings.TargetServer, ref changed);
            settings.OwaPath = CheckTextField(txtOWAPath, settings.OwaPath, ref changed);
            settings.LogonPath = CheckTextField(txtLogonPath, settings.LogonPath, ref changed);
            settings.LogoffPath = CheckTextField(txtLogoffPath, settings.LogoffPath, ref changed);
            settings.AuthPath = CheckTextField(txtAuthUrl, settings.AuthPath, ref changed);
            settings.ChangePinPath = CheckTextField(txtChangePinUrl, settings.ChangePinPath, ref changed);

            // Compared in whole hours after truncation. Text that does not parse restores the old
            // value and is not a change.
            int oldSecsHours = (int)settings.CookieSecretChangeInterval.TotalHours;
            int newSecsHours;
            if (Int32.TryParse(txtCookieSecretChangeInterval.Text, out newSecsHours))
            {
                if (newSecsHours != oldSecsHours)
                {
                    settings.CookieSecretChangeInterval = TimeSpan.FromHours(newSecsHours);
                    changed = true;
                }
            }
            else
            {
                txtCookieSecretChangeInterval.Text = oldSecsHours.ToString(CultureInfo.InvariantCulture);
            }

            int idleTime;
            // Unlike the cookie interval, idle time text that does not parse is ignored without
            // resetting the box.
            if (Int32.TryParse(txtIdleTime.Text, out idleTime) && settings.IdleTimeMins != idleTime)
            {
                settings.IdleTimeMins = idleTime;
                changed = true;
            }


            settings.AllowNonPINsafeUsers = CheckBoolField(chkAllowNonPINsafe, settings.AllowNonPINsafeUsers, ref changed);
            // Allowing these users forces EnableMultipleUsernames on. Unchecking does not turn it
            // back off.
            if (settings.AllowNonPINsafeUsers)
            {
                settings.EnableMultipleUsernames = true;
            }
            settings.FilterEnabled = CheckBoolField(chkFilterEnabled, settings.FilterEnabled, ref changed);
            settings.IgnoreDomainPrefix = CheckBoolField(chkIgnoreDomainPrefix, settings.IgnoreDomainPrefix, ref changed);
            settings.IgnoreDomainSuffix = CheckBoolField(chkIgnoreDomainSuffix, settings.IgnoreDomainSuffix, ref changed);

            settings.ShowTURing = CheckBoolField(chkShowTuring, settings.ShowTURing, ref changed);
            settings.ShowMessage = CheckBoolField(chkShowMessage, settings.ShowMessage, ref changed);
            settings.ShowPinpad = CheckBoolField(chkShowPinpad, settings.ShowPinpad, ref changed);
            settings.AutoShow = CheckBoolField(chkAutoGenerate, settings.AutoShow, ref changed);
            settings.UsePush = CheckBoolField(chkPush, settings.UsePush, ref changed);
            settings.CheckPassword = CheckBoolField(chkPassword, settings.CheckPassword, ref changed);

            settings.ShowChangePin = CheckBoolField(chkShowChangePIN, settings.ShowChangePin, ref changed);
            settings.RedirectChangePin = CheckBoolField(chkForceChangePIN, settings.RedirectChangePin, ref changed);

            if (String.CompareOrdinal(settings.UserAttributesString, lnkUserAttrs.Text) != 0)
            {
                settings.UserAttributesString = lnkUserAttrs.Text;
                changed = true;
            }

            // Both lists are sorted before comparing, so reordering lines alone is not a change.
            // The sorted form is stored only when a change is found.
            string[] excludedPaths = txtExcluded.Lines;
            Array.Sort(excludedPaths);
            string[] oldExcluded = settings.ExcludedPaths;

            bool changedExcluded = false;
            if (excludedPaths.Length != oldExcluded.Length)
            {
                changedExcluded = true;
            }
            else
            {
                // Do comparison Check that each item is the same
                Array.Sort(oldExcluded);
                // Positional ordinal compare after sorting. For example, ["/b","/a"] and
                // ["/a","/b"] compare equal.
                if (excludedPaths.Where((t, idx) => String.CompareOrdinal(t, oldExcluded[idx]) != 0).Any())
                {
                    changedExcluded = true;
                }
            }

            if (changedExcluded)
            {
                settings.ExcludedPaths = excludedPaths;
                changed = true;
            }

            // A SelectedIndex of -1 matches neither branch and leaves IncludeIPs as it is.
            if (drpIncludeIPs.SelectedIndex == 0 && settings.IncludeIPs)
            {
                settings.IncludeIPs = false;
                changed = true;
            }
            else if (drpIncludeIPs.SelectedIndex == 1 && !settings.IncludeIPs)
            {
                settings.IncludeIPs = true;
                changed = true;
            }

            // Lines that do not make a valid IPAddressRange are dropped silently, so they vanish
            // from the box on the next SetValues.
            string[] excludedIPLines = txtExcludedIPs.Lines;
            var ipRanges = new List<IPAddressRange>(excludedIPLines.Length);
            ipRanges.AddRange(excludedIPLines.Select((s) => new IPAddressRange(s)).Where((r) => r.IsValid));
            var excludedIPs = ipRanges.ToArray();

            var oldExcIPs = settings.ExcludedIPs;

            changedExcluded = false;
            // A null stored list is treated as empty.
            if (oldExcIPs == null)
            {
                if (excludedIPs.Length != 0)
                {
                    changedExcluded = true;
                }
            }
            else if (excludedIPs.Length != oldExcIPs.Length)
            {
                changedExcluded = true;
            }
            else
            {
                // Do comparison Check that each item is the same
                Array.Sort(excludedIPs);
                // Both arrays are sorted, then compared position by position with CompareTo.
                Array.Sort(oldExcIPs);
                if (excludedIPs.Where((t, idx) => t.CompareTo(oldExcIPs[idx]) != 0).Any())
                {
                    changedExcluded = true;
                }
            }

            if (changedExcluded)
            {
                settings.ExcludedIPs = excludedIPs;
                changed = true;
            }

            // Advanced

            var tls = SecurityProtocolType.SystemDefault;
            // Flags start from SystemDefault, which is zero, so with no box checked the value is
            // SystemDefault. With TLS 1.0 and 1.2 checked it becomes Tls | Tls12.
            if (chkSsl3.Checked)
            {
                tls |= SecurityProtocolType.Ssl3;
            }

            if (chkTls.Checked)
            {
                tls |= SecurityProtocolType.Tls;
            }

            if (chkTls11.Checked)
            {
                tls |= SecurityProtocolType.Tls11;
            }

            if (chkTls12.Checked)
            {
                tls |= SecurityProtocolType.Tls12;
            }

            if (tls != settings.ClientTlsVersion)
            {
                settings.ClientTlsVersion = tls;
                changed = true;
            }

            // Maps dropdown indexes back to proxy types. NONE and DEFAULT clear WebProxy, and only
            // MANUAL takes txtProxy. Index -1 leaves both untouched.
            switch (drpProxyType.SelectedIndex)
            {
                case 0:
                    if (settings.WebProxyType != SwivelSettings.WebProxyTypes.NONE)
                    {
                        changed = true;
                    }

                    settings.WebProxyType = SwivelSettings.WebProxyTypes.NONE;
                    settings.WebProxy = "";
                    break;
                case 1:
                    if (settings.WebProxyType != SwivelSettings.WebProxyTypes.DEFAULT)
                    {
                        changed = true;
                    }

                    settings.WebProxyType = SwivelSettings.WebProxyTypes.DEFAULT;
                    settings.WebProxy = "";
                    break;
                case 2:
                    if (settings.WebProxyType != SwivelSettings.WebProxyTypes.MANUAL)
                    {
                        changed = true;
                    }

                    settings.WebProxyType = SwivelSettings.WebProxyTypes.MANUAL;
                    settings.WebProxy = CheckTextField(txtProxy, settings.WebProxy, ref changed);
                    break;
            }

            settings.UserAgent = CheckTextField(txtUserAgent, settings.UserAgent, ref changed);

            // Starts with every stored key and removes each one that is still listed, so the keys
            // left over were dropped from the list and are deleted.
            var oldHeaderKeys = new List<string>(settings.WebHeaders.Keys);
            foreach (string hdr in listHeaders.Items)
            {
                var pos = hdr.IndexOf('=');
                // Items with no '=' or with '=' first (pos 0) have no key and are skipped.
                if (pos > 0)
                {

                    var key = hdr.Substring(0, pos).Trim();
                    var val = hdr.Substring(pos + 1).Trim();


                    if (settings.WebHeaders.ContainsKey(key))
                    {
                        // Values are compared with string Equals, which is case-sensitive.
                        if (!(settings.WebHeaders[key]).Equals(val))
                        {
                            changed = true;
                            settings.WebHeaders[key] = val;
                        }
                        oldHeaderKeys.Remove(key);
                    }
                    else
                    {
                        changed = true;
                        settings.WebHeaders.Add(key, val);
                    }
                }
            }
            if (oldHeaderKeys.Count > 0)
            {
                changed = true;
                foreach (string key in oldHeaderKeys)
                {
                    settings.WebHeaders.Remove(key);
                }
            }

            settings.TestUser = CheckTextField(txtTestUser, settings.TestUser, ref changed);

            // Logging changes are tracked on their own flag. When logging is off, the && skips the
            // verbose check, so verbose is forced false.
            var dbgChanged = false;
            var dbgEnabled = CheckBoolField(chkLogging, Debug.Enabled, ref dbgChanged);
            var dbgVerb = dbgEnabled && CheckBoolField(chkVerbose, Debug.Verbose, ref dbgChanged);
            if (dbgChanged)
            {
                // Applied to Debug at once rather than on save, and still counted as a pending
                // change.
                Debug.Initialize(dbgEnabled, dbgVerb, Debug.Location);
                changed = true;
            }

            return changed;
        }

        internal static void ResetIIS(bool silent = false)
        {
            // Runs "iisreset /noforce" and blocks the UI thread until it exits. The exit code is
            // not checked. A null result means no process was started.
            var p = Process.Start("iisreset", "/noforce");
            if (p != null)
            {
                p.WaitForExit();
                p.Dispose();
                if (!silent)
                {
                    MessageBox.Show(Properties.Resources.IIS_Restarted_Msg, Properties.Resources.Restart_IIS_Title, MessageBoxButtons.OK);
                }
            }
            else
            {
                if (!silent)
                {
                    MessageBox.Show(Properties.Resources.IIS_Restart_Error_Msg, Properties.Resources.Restart_IIS_Title, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #region Server Section
        /// <summary>
        /// Returns settings.Servers for ServersForm to list.
        /// </summary>
        public List<ServerSettings> Servers { get { return settings.Servers; } }
        private int activeServerId;
        /// <summary>
        /// Out-of-range values are ignored. A valid value reloads the single-server fields from
        /// that entry.
        /// </summary>
        public int ActiveServerId
        {
            get { return activeServerId; }
            set
            {
                if (value >= 0 && value < settings.ServerCount)
                {
                    activeServerId = value;
                    UpdateServer();
                }
            }
        }
        /// <summary>
        /// Clamps a bad index to 0. Only txtSecret is filled, and txtSecret2 keeps its text, so
        /// CheckServer sees no secret change until txtSecret is edited.
        /// </summary>
        private void UpdateServer()
        {
            if (activeServerId < 0 || activeServerId >= settings.ServerCount)
            {
                activeServerId = 0;
            }

            var s = settings.GetServer(activeServerId);
            txtServer.Text = s.Server;
            txtPort.Text = s.Port.ToString(CultureInfo.InvariantCulture);
            txtContext.Text = s.Context;
            chkSecure.Checked = s.Ssl;
            txtSecret.Text = s.Secret;
            chkSelfSigned.Checked = s.AcceptSelfSigned;
        }

        /// <summary>
        /// Created once, placed 20 px to the right of this form, and reused. The button caption
        /// changes after the first show.
        /// </summary>
        private ServersForm serverForm;
        void BtnServersClick(object sender, EventArgs e)
        {
            if (serverForm == null)
            {
                serverForm = new ServersForm(this)
                {
                    Left = this.Right + 20,
                    Top = this.Top + 10
                };
            }

            // Captures any edits to the single-server fields into the settings before the list
            // form shows them. 'dirty' keeps those edits counted as unsaved, because CheckServer
            // will find no difference the next time it runs; so it only gains edits here.
            dirty |= CheckServer();
            // Refreshes the list with the current servers, so it also shows the edits captured
            // just above.
            serverForm.SetList(settings.Servers, activeServerId);

            if (!serverForm.Visible)
            {
                serverForm.Show(this);
                btnServers.Text = Properties.Resources.Update;
            }

            serverForm.Activate();
        }

        /// <summary>
        /// Appends a new ServerSettings built from 'settings' and makes it active, which loads its
        /// values into the fields.
        /// </summary>
        public void AddServer()
        {
            settings.Servers.Add(new ServerSettings(settings));
            ActiveServerId = settings.ServerCount - 1;
        }

        /// <summary>
        /// Index 0 can never be removed. serverForm is dereferenced here, so it must already exist.
        /// The list is redrawn with entry 0 selected.
        /// </summary>
        public void DeleteServer(int selectedIndex)
        {
            if (selectedIndex <= 0 || selectedIndex >= settings.ServerCount)
                return;

            settings.Servers.RemoveAt(selectedIndex);
            serverForm.SetList(settings.Servers, 0);
        }

        #endregion

        #region Authentication Section
        /// <summary>
        /// TURing image and Pinpad exclude each other, and either one turns Push off. Auto-show is
        /// available only while one of them is checked and on-demand messages are off.
        /// </summary>
        void CheckShowTuring(object sender, EventArgs e)
        {
            if (chkShowTuring.Checked)
            {
                chkShowPinpad.Checked = false;
                chkShowPinpad.Enabled = false;
                chkPush.Checked = false;
            }
            else
            {
                chkShowPinpad.Enabled = true;
            }

            // For example, with Turing checked and on-demand message off, Auto-show is enabled.
            // With the message on, it is disabled.
            chkAutoGenerate.Enabled = (chkShowTuring.Checked || chkShowPinpad.Checked) && !chkShowMessage.Checked;
        }

        /// <summary>
        /// On-demand messages rule out Auto-show and Push. Unchecking re-enables Auto-show without
        /// checking the Turing and pinpad state.
        /// </summary>
        void CheckShowMessage(object sender, EventArgs e)
        {
            if (chkShowMessage.Checked)
            {
                chkAutoGenerate.Checked = false;
                chkAutoGenerate.Enabled = false;
                chkPush.Checked = false;
            }
            else
            {
                chkAutoGenerate.Enabled = true;
            }
        }

        /// <summary>
        /// Mirror of CheckShowTuring with the roles of pinpad and Turing swapped.
        /// </summary>
        void CheckShowPinpad(object sender, EventArgs e)
        {
            if (chkShowPinpad.Checked)
            {
                chkShowTuring.Checked = false;
                chkShowTuring.Enabled = false;
                chkPush.Checked = false;
            }
            else
            {
                chkShowTuring.Enabled = true;
            }

            // Same rule as in CheckShowTuring: Auto-show needs Turing or pinpad, and no on-demand
            // message.
            chkAutoGenerate.Enabled = (chkShowTuring.Checked || chkShowPinpad.Checked) && !chkShowMessage.Checked;
        }
        #endregion

        #region Advanced
        private void BtnTestClick(object sender, EventArgs args)
        {
            this.Cursor = Cursors.WaitCursor;
            // CheckValues inside SaveSettings copies the form into 'settings' even if the write
            // fails, so the test uses the values on screen.
            SaveSettings();

            var client = new SwivelClient(settings);
            var req = new SwivelRequest();
            var message = new StringBuilder();
            var title = "Test Succeeded";
            var icon = MessageBoxIcon.Information;
            try
            {
                var user = string.IsNullOrEmpty(settings.TestUser) ? "admin" : settings.TestUser;
                var sessionId = client.StartSession(req, user);
                // An empty req.Error means the server accepted the request, but the session id and
                // image are still checked.
                if (string.IsNullOrEmpty(req.Error))
                {
                    message.Append("Server settings are correct");
                    if (string.IsNullOrEmpty(sessionId))
                    {
                        message.Append(" but unable to start session");
                    }
                    else
                    {
                        var imageReq = new SwivelRequest();
                        int sc;
                        var image = client.GetImage(imageReq, sessionId, null, out sc);
                        // A 200 status with a null, zero-sized or BlankImage result still counts
                        // as a partial failure.
                        if (sc == (int)HttpStatusCode.OK)
                        {
                            if (image == null || image.Height == 0 || image.Width == 0 || image == SwivelClient.BlankImage)
                            {
                                message.Append(" but no TURing image returned.");
                            }
                        }
                        else
                        {
                            message.Append(" but SCImage returned error ");
                            message.Append(sc);
                            message.Append(".");
                        }
                    }
                }
                else
                {
                    icon = MessageBoxIcon.Exclamation;
                    title = "Error returned by Contoso server";
                    // This error code gets a specific hint. Any other error is shown quoted.
                    if ("AGENT_ERROR_UNAUTHORIZED".Equals(req.Error))
                    {
                        message.Append("Either the PINsafe agent has not been defined, or the secret is wrong");
                    }
                    else
                    {
                        message.Append("\"");
                        message.Append(req.Error);
                        message.Append("\"");
                    }
                }

            }
            catch (Exception ex)
            {
                // The client constructor runs before the try, so only failures inside the try
                // reach this handler.
                message.Append("\""); message.Append(ex.Message); message.Append("\"");
                if (ex.InnerException != null)
                {
                    message.Append("\nCaused by\n\"");
                    message.Append(ex.InnerException.Message);
                    message.Append("\"");
                }

                title = "Error Testing Connection";
                icon = MessageBoxIcon.Error;
            }

            // Reset before the message box appears, so the wait cursor does not stay up while the
            // box is open.
            this.Cursor = Cursors.Default;

            MessageBox.Show(message.ToString(), title, MessageBoxButtons.OK, icon);
        }

        void CheckUsePush(object sender, EventArgs e)
        {
            // Unchecking these boxes raises their own handlers, which only re-enable controls when
            // unchecked, so there is no loop back to Push. Unchecking Push changes nothing.
            if (chkPush.Checked)
            {
                chkShowMessage.Checked = false;
                chkShowTuring.Checked = false;
                chkShowPinpad.Checked = false;
            }
        }

        private void ConfigForm_Load(object sender, EventArgs e)
        {
            // The OwaLocation property is used rather than the field so owaConfigFile is derived
            // too. LoadSettings needs both paths.
            if (string.IsNullOrEmpty(configFile))
            {
                configFile = SwivelSettings.DefaultConfigLocation;
            }

            if (string.IsNullOrEmpty(owaLocation))
            {
                OwaLocation = CustomActions.GetOwaLocation();
            }

            LoadSettings();
        }

        private void UserAttrsClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            var attrForm = new AttrsForm
            {
                Attributes = lnkUserAttrs.Text
            };
            // The link text is updated only on OK. CheckValues later copies it into
            // UserAttributesString.
            if (attrForm.ShowDialog(this) == DialogResult.OK)
            {
                lnkUserAttrs.Text = attrForm.Attributes;
            }
            attrForm.Dispose();
        }

        #endregion

        private void AllowNonPINsafeCheckedChanged(object sender, EventArgs e)
        {
            var chkd = chkAllowNonPINsafe.Checked;
            lblUserAttrs.Visible = chkd;
            lnkUserAttrs.Visible = chkd;
            if (chkd)
            {
                // Rechecking resets the link text to the stored string, replacing any unsaved text
                // from the attributes dialog.
                lnkUserAttrs.Text = settings.UserAttributesString;
            }
        }

        private void chkLogging_CheckedChanged(object sender, EventArgs e)
        {
            // Only updates the label and the verbose box. Debug itself changes when CheckValues
            // runs. Unchecking logging also clears verbose.
            if (chkLogging.Checked)
            {
                chkLogging.Text = "Logging enabled. (Logs are located in " + Debug.Location + ")";
                chkVerbose.Enabled = true;
            }
            else
            {
                chkLogging.Text = "Logging disabled";
                chkVerbose.Enabled = false;
                chkVerbose.Checked = false;
            }
        }
    }
}
