/*
 * Runs the uninstaller under mono from a tool folder inside the sample OWA folder. It feeds the
 * answers to its two questions through standard input, then checks the files, web.config and the
 * iisreset log. Installed builds the state the uninstaller must undo: settings and the filter
 * saved to web.config, the filter's files, one unrelated dll that must survive, the tool's files,
 * and a patched logon page.
 */
using System;
using System.Diagnostics;
using System.IO;
using com.cydalix.pinsafe;
using Xunit;

namespace Security.Tests
{
    /// <summary> The uninstaller, run as a process from a folder one level below OWA's root. </summary>
    public class UninstallerTests
    {
        private static string Run(SampleOwa owa, string answers)
        {
            string toolFolder = Path.Combine(owa.Owa, "PINsafeConfig");
            Directory.CreateDirectory(toolFolder);
            var start = new ProcessStartInfo("mono", "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "com.cydalix.owafilter.uninstall.exe") + "\"")
            {
                WorkingDirectory = toolFolder,
                UseShellExecute = false,
                RedirectStandardInput = true,
                RedirectStandardOutput = true
            };
            using (Process process = Process.Start(start))
            {
                // Closing standard input after the answers gives the process end-of-input if it
                // reads further, instead of leaving it waiting.
                process.StandardInput.Write(answers);
                process.StandardInput.Close();
                // Output is read to its end before WaitForExit, so a full output pipe cannot stall
                // the process while the test waits.
                string output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return output;
            }
        }

        private static SampleOwa Installed()
        {
            var owa = new SampleOwa();
            new SwivelSettings().SaveSettings(owa.WebConfig, false);
            owa.Write(@"bin/PINsafeOWAFilter.dll", "dll");
            owa.Write(@"bin/Other.dll", "dll");
            owa.Write(@"auth/PINsafeLogon.aspx", "page");
            owa.Write(@"auth/swivel/SCImage.aspx", "page");
            owa.Write(@"PINsafeConfig/PINsafeConfig.exe", "exe");
            owa.Write(@"PINsafeConfig/PINsafeConfig.exe.config", "config");
            // Patch modifies Logon.aspx; the first test expects it restored to LogonPage after
            // uninstalling.
            ModifyLogonPageTests.Patch(owa);
            return owa;
        }

        [Fact]
        public void YesAndYRemoveFilesFilterAndSettings()
        {
            using (SampleOwa owa = Installed())
            {
                // The first answer confirms the uninstall, and the second also removes the
                // settings; Other.dll must stay while the filter's and tool's files go.
                Run(owa, "yes\ny\n");

                Assert.False(File.Exists(Path.Combine(owa.Owa, "bin", "PINsafeOWAFilter.dll")));
                Assert.True(File.Exists(Path.Combine(owa.Owa, "bin", "Other.dll")));
                Assert.False(File.Exists(Path.Combine(owa.Owa, "auth", "PINsafeLogon.aspx")));
                Assert.False(File.Exists(Path.Combine(owa.Owa, "auth", "swivel", "SCImage.aspx")));
                Assert.False(File.Exists(Path.Combine(owa.Owa, "PINsafeConfig", "PINsafeConfig.exe.config")));
                Assert.Equal(SampleOwa.WebConfigText.Replace("\n", Environment.NewLine), File.ReadAllText(owa.WebConfig).TrimStart('\uFEFF'));
                // IIS must be reset: the log, with line breaks folded to spaces, reads /stop
                // /start.
                Assert.Equal("/stop /start", owa.IisCalls());
                Assert.Equal(ModifyLogonPageTests.LogonPage, File.ReadAllText(Path.Combine(owa.Owa, "auth", "Logon.aspx")));
            }
        }

        [Fact]
        public void YesAndNRemoveOnlyTheFilter()
        {
            using (SampleOwa owa = Installed())
            {
                // Upper case and a trailing space are still accepted as yes; n keeps the settings,
                // which still load.
                Run(owa, "YES \nn\n");

                string config = File.ReadAllText(owa.WebConfig);
                Assert.DoesNotContain("PINsafeOWAFilter", config);
                Assert.True(new SwivelSettings(false).LoadSettings(owa.WebConfig));
            }
        }

        [Fact]
        public void AnyOtherAnswerChangesNothing()
        {
            using (SampleOwa owa = Installed())
            {
                string before = File.ReadAllText(owa.WebConfig);

                // Declining the first question makes the second answer irrelevant, so web.config
                // and the filter dll stay as they were.
                Run(owa, "no\ny\n");

                Assert.Equal(before, File.ReadAllText(owa.WebConfig));
                Assert.True(File.Exists(Path.Combine(owa.Owa, "bin", "PINsafeOWAFilter.dll")));
                // An empty string means no iisreset log was written, since IisCalls returns empty
                // for a missing file.
                Assert.Equal("", owa.IisCalls());
            }
        }
    }
}
