/*
 * Checks the config tool in two ways. First it runs PINsafeConfig.exe under mono with its install
 * ("i") and uninstall ("u") switches against a SampleOwa folder, and judges each run only by the
 * files and iisreset calls it leaves. Then it drives ConfigForm in process, finding its controls
 * by name and clicking them, and reads back what Apply saved through SwivelSettings.LoadSettings.
 * Each test makes its own SampleOwa inside a using block, and WithForm brackets every form test.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using cydalix.pinsafe.config;
using com.cydalix.pinsafe;
using Xunit;

namespace Security.Tests
{
    /// <summary> The config tool: its install and uninstall switches, and its form. </summary>
    public class ConfigToolTests
    {
        /// <summary>
        /// Starts the tool from the test's output folder and blocks until it exits. The exit code
        /// is not read, so a failed run shows up only through the assertions on the files.
        /// </summary>
        private static void RunTool(string argument)
        {
            // The exe path is wrapped in quotes so that a BaseDirectory containing spaces still
            // reaches mono as one argument, ahead of the switch.
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PINsafeConfig.exe") + "\" " + argument)
            {
                UseShellExecute = false
            };
            using (Process process = Process.Start(start))
            {
                // Waiting here means the assertions read web.config and the pages only after the
                // tool has finished writing them.
                process.WaitForExit();
            }
        }

        [Theory]
        [InlineData("15.0.516.30", "one")]
        [InlineData("15.1.2507.6", "two")]
        public void InstallPicksTheChangePinPageAndWritesWebConfig(string owaVersion, string changePin)
        {
            using (var owa = new SampleOwa(owaVersion))
            {
                // The two candidate pages get different contents, so the surviving ChangePin.aspx
                // shows by its text which one was chosen.
                owa.Write(@"auth/swivel/ChangePin1.aspx", "one");
                owa.Write(@"auth/swivel/ChangePin2.aspx", "two");

                RunTool("i");

                string swivel = Path.Combine(owa.Owa, "auth", "swivel");
                Assert.Equal(changePin, File.ReadAllText(Path.Combine(swivel, "ChangePin.aspx")));
                // GetFiles lists files only, so this asserts that both numbered pages are gone and
                // ChangePin.aspx is the single file left in auth/swivel.
                Assert.Equal(new[] { "ChangePin.aspx" }, Directory.GetFiles(swivel).Select(Path.GetFileName));
                Assert.Contains("PINsafeOWAFilter", File.ReadAllText(owa.WebConfig));
                Assert.True(new SwivelSettings(false).LoadSettings(owa.WebConfig));
                // IisCalls joins the argument of each recorded iisreset call with spaces, so
                // install must make exactly one call, with /noforce.
                Assert.Equal("/noforce", owa.IisCalls());
            }
        }

        [Fact]
        public void UninstallTakesFilterAndSettingsOut()
        {
            using (var owa = new SampleOwa())
            {
                // Default settings and a patched logon page are put in place first, so the
                // uninstall has both a filter entry and a page to undo.
                new SwivelSettings().SaveSettings(owa.WebConfig, false);
                ModifyLogonPageTests.Patch(owa);

                RunTool("u");

                // Lower-casing the file makes the check catch "pinsafe" in any casing.
                Assert.DoesNotContain("pinsafe", File.ReadAllText(owa.WebConfig).ToLowerInvariant());
                Assert.Equal(ModifyLogonPageTests.LogonPage, File.ReadAllText(Path.Combine(owa.Owa, "auth", "Logon.aspx")));
            }
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Searching all children reaches controls nested inside tabs and panels. Single throws
            // on zero or on several matches, so a renamed or duplicated control fails the test.
            return (T)parent.Controls.Find(name, true).Single();
        }

        /// <summary>
        /// Opens the form on the sample folder, lets the test work it, then disposes it without
        /// closing, since closing asks the user about unsaved changes or a restart.
        /// </summary>
        private static void WithForm(SampleOwa owa, Action<ConfigForm> work)
        {
            var form = new ConfigForm { OwaLocation = owa.Owa };
            try
            {
                form.Show();
                // Pumps the window messages queued by Show, so the form has finished showing
                // before the test works its controls.
                Application.DoEvents();
                work(form);
            }
            finally
            {
                form.Dispose();
            }
        }

        [Fact]
        public void ApplyWritesWebConfigAndTheSettingsFile()
        {
            using (var owa = new SampleOwa())
            {
                WithForm(owa, form =>
                {
                    Find<TextBox>(form, "txtUserAgent").Text = "AgentX";
                    Find<CheckBox>(form, "chkShowPinpad").Checked = true;
                    Find<Button>(form, "btnApply").PerformClick();
                });

                foreach (string file in new[] { owa.WebConfig, SwivelSettings.DefaultConfigLocation })
                {
                    var saved = new SwivelSettings(false);
                    Assert.True(saved.LoadSettings(file));
                    Assert.Equal("AgentX", saved.UserAgent);
                    // Showing the pinpad turns the TURing image off.
                    Assert.True(saved.ShowPinpad);
                    Assert.False(saved.ShowTURing);
                    // The attributes field is never touched here, so the default sAMAccountName is
                    // what both files must hold.
                    Assert.Equal("sAMAccountName", saved.UserAttributesString);
                }
            }
        }

        [Fact]
        public void ServerListAddsAndDeletesServers()
        {
            using (var owa = new SampleOwa())
            {
                WithForm(owa, form =>
                {
                    Find<Button>(form, "btnApply").PerformClick();
                    // The server is edited before the list opens, and the first entry reads
                    // "first.example:8080/pinsafe", built as Server:Port/Context by SetList. That
                    // shows the text-box edit had already reached Servers[0] when the list was
                    // filled.
                    Find<TextBox>(form, "txtServer").Text = "first.example";
                    Find<Button>(form, "btnServers").PerformClick();
                    // The server list is the only form the config form owns at this point, so
                    // Single fails if it was not opened or was opened twice.
                    Form servers = form.OwnedForms.Single();
                    var list = Find<ListBox>(servers, "lstServers");
                    Assert.Equal("first.example:8080/pinsafe", list.Items[0]);

                    // BtnAddClick calls AddServer and then refills the list from Servers and
                    // ActiveServerId. The asserts show the new server lands at index 1, becomes
                    // the active one, and loads its "localhost" into the Sentry tab.
                    Find<Button>(servers, "btnAdd").PerformClick();
                    Assert.Equal(2, form.Servers.Count);
                    Assert.Equal(1, list.SelectedIndex);
                    Assert.Equal("localhost", Find<TextBox>(form, "txtServer").Text);

                    // Setting SelectedIndex fires LstServersSelectedIndexChanged, which sets
                    // ActiveServerId to 0. The text box showing first.example again proves the
                    // added server's values did not overwrite the first server.
                    list.SelectedIndex = 0;
                    Assert.Equal("first.example", Find<TextBox>(form, "txtServer").Text);

                    list.SelectedIndex = 1;
                    // BtnDeleteClick only calls DeleteServer(1) and does not call SetList itself,
                    // so the single list item asserted next comes from ConfigForm's side.
                    Find<Button>(servers, "btnDelete").PerformClick();
                    Assert.Single(form.Servers);
                    Assert.Single(list.Items);

                    // A second press finds nothing new, yet the first press's edit stays unsaved.
                    Find<Button>(form, "btnServers").PerformClick();
                    Find<Button>(form, "btnApply").PerformClick();
                });

                var saved = new SwivelSettings(false);
                Assert.True(saved.LoadSettings(owa.WebConfig));
                // The saved first server is still first.example after the add, the delete and the
                // second Servers press.
                Assert.Equal("first.example", saved.Servers[0].Server);
            }
        }

        [Fact]
        public void AttributesDialogTakesTheLinkTextAndGivesItBack()
        {
            using (var owa = new SampleOwa())
            {
                WithForm(owa, form =>
                {
                    var link = Find<LinkLabel>(form, "lnkUserAttrs");
                    string shown = null;
                    // A Windows Forms Timer ticks on the UI thread's message loop, so it can
                    // answer the dialog while the link-click call below has not yet returned.
                    var answer = new Timer { Interval = 50 };
                    answer.Tick += (sender, e) =>
                    {
                        // Before the dialog appears, OpenForms holds no AttrsForm and the tick
                        // simply waits for the next one, polling every 50 ms.
                        AttrsForm dialog = Application.OpenForms.OfType<AttrsForm>().FirstOrDefault();
                        if (dialog != null)
                        {
                            // Stopping first keeps a later tick from answering a dialog a second
                            // time.
                            answer.Stop();
                            shown = dialog.Attributes;
                            Find<TextBox>(dialog, "txtAttributes").Text = "mail";
                            Find<Button>(dialog, "btnOK").PerformClick();
                        }
                    };
                    answer.Start();
                    // OnLinkClicked is protected, so it is invoked through reflection with the
                    // link's first Link, raising LinkClicked as a real click would.
                    typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                        .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });

                    // Both asserts run right after the call, so they expect the tick to have
                    // answered the dialog by then. The dialog received the link's text, and OK
                    // wrote "mail" back into the link.
                    Assert.Equal("sAMAccountName", shown);
                    Assert.Equal("mail", link.Text);
                });
            }
        }
    }
}
