using System;
using System.IO;
using com.cydalix.pinsafe;
using Microsoft.Win32;
using Xunit;

// The tests share the registry, PATH and the iisreset log, so they run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Security.Tests
{
    /// <summary>
    /// A sample Exchange folder in the temporary folder, with the Exchange stand-in's registry
    /// values pointing at it and the stubs folder first on PATH, so iisreset runs the stand-in,
    /// whose calls are logged to IisLog.
    /// </summary>
    public sealed class SampleOwa : IDisposable
    {
        public const string WebConfigText = "<?xml version=\"1.0\" encoding=\"utf-8\"?>\n<configuration>\n"
            + "  <appSettings>\n    <add key=\"Other\" value=\"1\" />\n  </appSettings>\n"
            + "  <system.webServer>\n    <modules>\n      <add name=\"Existing\" type=\"X.Y, X\" />\n    </modules>\n  </system.webServer>\n"
            + "</configuration>";

        private const string EXCHANGE_SETUP = @"SOFTWARE\Microsoft\ExchangeServer\v15\Setup";
        private readonly object[] previousSetup = new object[2];
        private readonly string previousSettingsFile = File.Exists(SwivelSettings.DefaultConfigLocation)
            ? File.ReadAllText(SwivelSettings.DefaultConfigLocation) : null;

        public readonly string Root = Path.Combine(Path.GetTempPath(), "owa-" + Guid.NewGuid().ToString("N"));
        public string Owa { get { return Path.Combine(Root, "FrontEnd", "HttpProxy", "Owa"); } }
        public string WebConfig { get { return Path.Combine(Owa, "web.config"); } }
        public string IisLog { get { return Path.Combine(Root, "iisreset.log"); } }

        public SampleOwa(string owaVersion = "15.0.516.30")
        {
            // Settings left in the tool's own file by an earlier run would win over web.config's.
            new SwivelSettings(false).RemoveSettings(SwivelSettings.DefaultConfigLocation);
            Directory.CreateDirectory(Path.Combine(Owa, "bin"));
            Directory.CreateDirectory(Path.Combine(Owa, "auth", "swivel"));
            File.WriteAllText(WebConfig, WebConfigText);
            using (RegistryKey setup = Registry.LocalMachine.CreateSubKey(EXCHANGE_SETUP))
            {
                previousSetup[0] = setup.GetValue("MsiInstallPath");
                previousSetup[1] = setup.GetValue("OwaVersion");
                setup.SetValue("MsiInstallPath", Root + "\\");
                setup.SetValue("OwaVersion", owaVersion);
            }
            string stubs = FindUp("stubs");
            if (!Environment.GetEnvironmentVariable("PATH").StartsWith(stubs + ":"))
            {
                Environment.SetEnvironmentVariable("PATH", stubs + ":" + Environment.GetEnvironmentVariable("PATH"));
            }
            Environment.SetEnvironmentVariable("IISRESET_LOG", IisLog);
        }

        public string Write(string relativePath, string text)
        {
            string path = Path.Combine(Owa, relativePath);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, text);
            return path;
        }

        public string IisCalls()
        {
            return File.Exists(IisLog) ? File.ReadAllText(IisLog).Replace("\n", " ").Trim() : "";
        }

        /// <summary> A folder of the repository, found above the test's output folder. </summary>
        public static string FindUp(string name)
        {
            for (var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory); dir != null; dir = dir.Parent)
            {
                if (Directory.Exists(Path.Combine(dir.FullName, name)))
                {
                    return Path.Combine(dir.FullName, name);
                }
            }
            throw new DirectoryNotFoundException(name);
        }

        /// <summary> Deletes the folder and puts back the Exchange values and the settings file it replaced. </summary>
        public void Dispose()
        {
            if (previousSettingsFile == null)
            {
                File.Delete(SwivelSettings.DefaultConfigLocation);
            }
            else
            {
                File.WriteAllText(SwivelSettings.DefaultConfigLocation, previousSettingsFile);
            }
            using (RegistryKey setup = Registry.LocalMachine.CreateSubKey(EXCHANGE_SETUP))
            {
                string[] names = { "MsiInstallPath", "OwaVersion" };
                for (int i = 0; i < names.Length; i++)
                {
                    if (previousSetup[i] == null)
                    {
                        setup.DeleteValue(names[i], false);
                    }
                    else
                    {
                        setup.SetValue(names[i], previousSetup[i]);
                    }
                }
            }
            Directory.Delete(Root, true);
        }
    }
}
