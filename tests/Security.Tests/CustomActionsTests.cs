/*
 * Calls the InstallUtils custom actions directly, as the installer would, each with a fresh
 * Session that logs to a discarded StringWriter. NewSession passes empty CustomActionData, yet the
 * actions still reach the SampleOwa folder, so they locate OWA themselves. GetOwaLocation's test
 * shows how: it follows the Exchange setup path. Results are read back from web.config, the
 * settings file and the iisreset calls recorded by SampleOwa.
 */
using System.IO;
using com.cydalix.pinsafe;
using InstallUtils;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;

namespace Security.Tests
{
    /// <summary> The custom actions of InstallUtils, each called as the installer calls it, with a Session. </summary>
    public class CustomActionsTests
    {
        private static Session NewSession(string data = "")
        {
            // The log goes to a StringWriter so the actions' output stays off the console and is
            // never checked.
            return new Session(data, new StringWriter());
        }

        [Fact]
        public void InstallFilterWritesFilterAndSettingsAndResetsIis()
        {
            using (var owa = new SampleOwa())
            {
                Assert.Equal(ActionResult.Success, CustomActions.InstallFilter(NewSession()));

                string config = File.ReadAllText(owa.WebConfig);
                Assert.Contains("PINsafeOWAFilter", config);
                Assert.Contains("\"Existing\"", config);
                Assert.True(new SwivelSettings(false).LoadSettings(owa.WebConfig));
                Assert.Equal("/noforce", owa.IisCalls());
            }
        }

        [Fact]
        public void InstallFilterTakesTheSettingsFileWhenWebConfigHasNone()
        {
            using (var owa = new SampleOwa())
            {
                // The settings file has a TargetServer while the sample web.config has no settings
                // at all, so after the install the value can only have come from the file.
                var saved = new SwivelSettings { TargetServer = "https://mail.example" };
                saved.SaveSettings(SwivelSettings.DefaultConfigLocation, true);

                CustomActions.InstallFilter(NewSession());

                var loaded = new SwivelSettings(false);
                Assert.True(loaded.LoadSettings(owa.WebConfig));
                Assert.Equal("https://mail.example", loaded.TargetServer);
            }
        }

        [Fact]
        public void UninstallFilterRemovesFilterAndSettingsAndRestoresTheLogonPage()
        {
            using (var owa = new SampleOwa())
            {
                new SwivelSettings().SaveSettings(owa.WebConfig, false);
                ModifyLogonPageTests.Patch(owa);

                Assert.Equal(ActionResult.Success, CustomActions.UninstallFilter(NewSession()));

                Assert.DoesNotContain("pinsafe", File.ReadAllText(owa.WebConfig).ToLowerInvariant());
                Assert.Equal(ModifyLogonPageTests.LogonPage, File.ReadAllText(Path.Combine(owa.Owa, "auth", "Logon.aspx")));
            }
        }

        [Fact]
        public void IisActionsRunIisreset()
        {
            using (var owa = new SampleOwa())
            {
                CustomActions.StopIis(NewSession());
                CustomActions.StartIis(NewSession());
                CustomActions.ResetIis(NewSession());

                // The calls are recorded in order, one argument each: stop, then start, then a
                // reset with /noforce.
                Assert.Equal("/stop /start /noforce", owa.IisCalls());
            }
        }

        [Fact]
        public void GetOwaLocationFollowsExchangeSetup()
        {
            using (var owa = new SampleOwa())
            {
                // The OWA location is the sample root plus FrontEnd\HttpProxy\Owa.
                Assert.Equal(owa.Root + @"\FrontEnd\HttpProxy\Owa", CustomActions.GetOwaLocation());
                Assert.True(CustomActions.OwaLocationValid(CustomActions.GetOwaLocation()));

                // Once web.config is deleted, the same folder counts as invalid, so validity needs
                // web.config present and not just the folder. A folder that does not exist, and an
                // empty path, are invalid too.
                File.Delete(owa.WebConfig);
                Assert.False(CustomActions.OwaLocationValid(owa.Owa));
                Assert.False(CustomActions.OwaLocationValid(Path.Combine(owa.Root, "missing")));
                Assert.False(CustomActions.OwaLocationValid(""));
            }
        }
    }
}
