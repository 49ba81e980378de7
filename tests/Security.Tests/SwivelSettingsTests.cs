/*
 * Checks that SwivelSettings saves and loads its values, and tests two helper types. Changed sets
 * a value in each area, and AssertChanged reads each one back, so every round-trip test compares
 * the same fields. Each file test uses a fresh SampleOwa, whose web.config already holds an
 * unrelated appSettings entry and module. These tests check that saving adds the filter and keeps
 * the rest, and that removal restores the original text. The last two tests cover finding the OWA
 * build from auth subfolders and parsing and ordering IPAddressRange values.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using com.cydalix.pinsafe;
using Xunit;

namespace Security.Tests
{
    public class SwivelSettingsTests
    {
        /// <summary>
        /// Default settings hold one server, so adding one gives the ServerCount of 2 that
        /// AssertChanged expects.
        /// </summary>
        private static SwivelSettings Changed()
        {
            var settings = new SwivelSettings();
            settings.Servers.Add(new ServerSettings(settings) { Server = "backup", Port = 8443, Ssl = true, Secret = "s2" });
            settings.TargetServer = "https://mail.example";
            settings.CookieSecretChangeInterval = TimeSpan.FromHours(36);
            // Two combined flags check that a flags value survives the round trip whole, not just
            // one bit of it.
            settings.ClientTlsVersion = SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            settings.WebProxyType = SwivelSettings.WebProxyTypes.MANUAL;
            settings.WebHeaders.Add("X-Test", "1");
            settings.ExcludedPaths = new[] { "/owa/public" };
            settings.ExcludedIPs = new[] { new IPAddressRange("10.0.0.0/8") };
            settings.ShowPinpad = true;
            return settings;
        }

        private static void AssertChanged(SwivelSettings loaded)
        {
            Assert.Equal(2, loaded.ServerCount);
            Assert.Equal("backup", loaded.GetServer(1).Server);
            Assert.Equal(8443, loaded.GetServer(1).Port);
            Assert.True(loaded.GetServer(1).Ssl);
            Assert.Equal("https://mail.example", loaded.TargetServer);
            // Thirty-six hours checks that an interval longer than a day reads back in full.
            Assert.Equal(36, loaded.CookieSecretChangeInterval.TotalHours);
            Assert.Equal(SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12, loaded.ClientTlsVersion);
            Assert.Equal(SwivelSettings.WebProxyTypes.MANUAL, loaded.WebProxyType);
            Assert.Equal("1", loaded.WebHeaders["X-Test"]);
            Assert.Equal(new[] { "/owa/public" }, loaded.ExcludedPaths);
            Assert.Equal("10.0.0.0/8", loaded.ExcludedIPs.Single().ToString());
            Assert.True(loaded.ShowPinpad);
        }

        [Fact]
        public void SettingsRoundTripThroughWebConfigKeepingTheRest()
        {
            using (var owa = new SampleOwa())
            {
                // Saving with false writes into web.config and adds the filter's module entry next
                // to the settings; the next test shows that true leaves that entry out.
                Assert.True(Changed().SaveSettings(owa.WebConfig, false));

                var loaded = new SwivelSettings(false);
                Assert.True(loaded.LoadSettings(owa.WebConfig));
                AssertChanged(loaded);
                string config = File.ReadAllText(owa.WebConfig);
                Assert.Contains("PINsafeOWAFilter", config);
                // The quoted Other key shows that the existing appSettings entry survived the
                // save.
                Assert.Contains("\"Other\"", config);
            }
        }

        [Fact]
        public void SettingsFileIsCreatedWithoutTheFilter()
        {
            using (var owa = new SampleOwa())
            {
                string file = Path.Combine(owa.Root, "PINsafeConfig.exe.config");
                Assert.True(Changed().SaveSettings(file, true));

                var loaded = new SwivelSettings(false);
                Assert.True(loaded.LoadSettings(file));
                AssertChanged(loaded);
                Assert.DoesNotContain("PINsafeOWAFilter", File.ReadAllText(file));
            }
        }

        [Fact]
        public void RemoveConfigTakesTheFilterAndOnlyWhenAskedTheSettings()
        {
            using (var owa = new SampleOwa())
            {
                // Saving default settings with false gives the file both a filter entry and a
                // settings section for the removals below.
                new SwivelSettings().SaveSettings(owa.WebConfig, false);

                // With false only the filter goes, and the settings still load afterwards.
                Assert.True(new SwivelSettings(false).RemoveConfig(owa.WebConfig, false));
                Assert.DoesNotContain("PINsafeOWAFilter", File.ReadAllText(owa.WebConfig));
                Assert.True(new SwivelSettings(false).LoadSettings(owa.WebConfig));

                // With true the settings go too, so loading then fails and the file matches the
                // original text.
                Assert.True(new SwivelSettings(false).RemoveConfig(owa.WebConfig, true));
                Assert.False(new SwivelSettings(false).LoadSettings(owa.WebConfig));
                // The file is written with the platform newline and may start with a byte order
                // mark, so both are normalised before comparing.
                Assert.Equal(SampleOwa.WebConfigText.Replace("\n", Environment.NewLine), File.ReadAllText(owa.WebConfig).TrimStart('\uFEFF'));
            }
        }

        [Fact]
        public void UpdateSettingsMergesIntoAnExistingFileOnly()
        {
            using (var owa = new SampleOwa())
            {
                new SwivelSettings().SaveSettings(owa.WebConfig, false);

                // UpdateSettings on a file that already has settings replaces them with Changed's
                // values and keeps the filter entry.
                Assert.True(Changed().UpdateSettings(owa.WebConfig));
                var loaded = new SwivelSettings(false);
                loaded.LoadSettings(owa.WebConfig);
                AssertChanged(loaded);
                Assert.Contains("PINsafeOWAFilter", File.ReadAllText(owa.WebConfig));

                string missing = Path.Combine(owa.Root, "missing.config");
                // On a missing file UpdateSettings returns false and creates nothing, whereas
                // SaveSettings creates a new file.
                Assert.False(Changed().UpdateSettings(missing));
                Assert.False(File.Exists(missing));
            }
        }

        [Fact]
        public void MissingBrokenOrEmptyFilesDoNotLoad()
        {
            using (var owa = new SampleOwa())
            {
                var settings = new SwivelSettings(false);
                Assert.False(settings.LoadSettings(Path.Combine(owa.Root, "missing.config")));
                // The fresh web.config has no settings section, so loading it fails as well.
                Assert.False(settings.LoadSettings(owa.WebConfig));
                Assert.False(settings.LoadSettings(owa.Write("broken.config", "<configuration><pinsafe>")));
                // A value that won't parse as a number fails the whole load rather than falling
                // back to a default.
                Assert.False(settings.LoadSettings(owa.Write("bad.config",
                    "<configuration><pinsafe><IdleTimeMins>soon</IdleTimeMins></pinsafe></configuration>")));
                // A broken file is not overwritten.
                Assert.False(settings.SaveSettings(Path.Combine(owa.Owa, "broken.config"), true));
            }
        }

        [Fact]
        public void CheckCurrentOwaBuildHoldsTheHighestBuild()
        {
            using (var owa = new SampleOwa())
            {
                // Two build folders sit next to the swivel folder; 1497 is higher than 516 only
                // when compared as numbers, because as text "15.0.1497" sorts before "15.0.516".
                Directory.CreateDirectory(Path.Combine(owa.Owa, "auth", "15.0.516"));
                Directory.CreateDirectory(Path.Combine(owa.Owa, "auth", "15.0.1497"));
                var settings = new SwivelSettings();

                // The call returns true only when OwaBuild changes, as the second call on the same
                // folder shows; a missing folder also gives false.
                Assert.True(settings.CheckCurrentOWABuild(owa.Owa));
                Assert.Equal("15.0.1497", settings.OwaBuild);
                Assert.False(settings.CheckCurrentOWABuild(owa.Owa));
                Assert.False(settings.CheckCurrentOWABuild(Path.Combine(owa.Root, "missing")));
            }
        }

        [Fact]
        public void IPAddressRangesParseOneAddressPrefixOrRange()
        {
            // Surrounding spaces are trimmed, and ToString gives the bare address.
            Assert.True(new IPAddressRange(" 10.0.0.1 ").IsValid);
            Assert.Equal("10.0.0.1", new IPAddressRange(" 10.0.0.1 ").ToString());
            Assert.True(new IPAddressRange("10.0.0.0/24").IsValid);
            Assert.True(new IPAddressRange("10.0.0.1-10.0.0.9").IsValid);
            Assert.True(new IPAddressRange("fe80::/10").IsValid);
            // A prefix of 33 exceeds the 32 bits of an IPv4 address; a reversed range, a range
            // mixing IPv4 and IPv6, and a host name are invalid too.
            Assert.False(new IPAddressRange("10.0.0.0/33").IsValid);
            Assert.False(new IPAddressRange("10.0.0.9-10.0.0.1").IsValid);
            Assert.False(new IPAddressRange("10.0.0.1-fe80::1").IsValid);
            Assert.False(new IPAddressRange("mail.example").IsValid);

            Assert.Equal(0, new IPAddressRange("10.0.0.0/24").CompareTo(new IPAddressRange("10.0.0.0-10.0.0.255")));
            Assert.True(new IPAddressRange("10.0.0.0/24").CompareTo(new IPAddressRange("10.0.0.0/25")) > 0);
            Assert.True(new IPAddressRange("9.255.255.255").CompareTo(new IPAddressRange("10.0.0.0")) < 0);
        }
    }
}
