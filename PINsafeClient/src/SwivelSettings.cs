/*
 * Keeps the add-on's settings in memory and moves them to and from a "pinsafe" element of an XML
 * configuration file. LoadSettings reads the file through ReadFile, resets everything with
 * SetDefaults and then overwrites each setting the section holds. SaveSettings and UpdateSettings
 * both go through WriteSection, which declares the section in configSections, replaces any old
 * section with the output of ToXml, and saves with WriteFile. RemoveConfig reverses this and
 * prunes elements left empty. The log settings live in the static Debug class: LoadSettings passes
 * them to Debug.Initialize and ToXml reads them back from there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml;
using System.Xml.Linq;

namespace com.cydalix.pinsafe
{
    /// <summary>
    /// The add-on's settings. They are kept as a "pinsafe" section of a configuration file: the
    /// config tool's own file (DefaultConfigLocation) or OWA's web.config, where the section is
    /// declared in configSections so that the file stays a valid web.config. In web.config the OWA
    /// filter is registered as a module beside the settings.
    /// </summary>
    public class SwivelSettings
    {
        /// <summary>
        /// SwivelClient.Send maps these as follows: NONE sends requests without a proxy, DEFAULT
        /// uses the system proxy, and MANUAL builds a proxy from the WebProxy string. They are
        /// saved by name and read back with Enum.Parse, so renaming a member stops saved files from
        /// loading.
        /// </summary>
        public enum WebProxyTypes
        {
            NONE,
            DEFAULT,
            MANUAL
        }

        private const string SECTION = "pinsafe";
        /// <summary>
        /// The configSections declaration names this handler so that the configuration system
        /// accepts the unknown pinsafe element in the file.
        /// </summary>
        private const string SECTION_HANDLER = "System.Configuration.IgnoreSectionHandler, System, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
        /// <summary>
        /// FilterEntries finds the module registration by this name. SaveSettings adds an entry
        /// only when none with it exists, and RemoveConfig removes entries by it.
        /// </summary>
        private const string FILTER_NAME = "PINsafeOWAFilter";
        private const string FILTER_TYPE = "com.cydalix.pinsafe.OWAFilter, PINsafeOWAFilter";

        /// <summary> The config tool's own settings file, beside the running program. </summary>
        public static string DefaultConfigLocation
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PINsafeConfig.exe.config"); }
        }

        public SwivelSettings() : this(true)
        {
        }

        /// <summary> With setDefaults false the settings stay empty until loaded or defaulted. </summary>
        public SwivelSettings(bool setDefaults)
        {
            // Without defaults, the strings stay null and Servers stays empty, so
            // SwivelClient.Send would throw "No authentication server is set" until settings are
            // loaded or defaulted.
            if (setDefaults)
            {
                SetDefaults();
            }
        }

        /// <summary>
        /// SwivelClient.Send tries these servers in list order. SetDefaults and a successful
        /// LoadSettings both leave at least one entry.
        /// </summary>
        public List<ServerSettings> Servers { get; private set; } = new List<ServerSettings>();

        public int ServerCount
        {
            get { return Servers.Count; }
        }

        /// <summary>
        /// An index outside 0 to ServerCount - 1 throws ArgumentOutOfRangeException from the list
        /// indexer.
        /// </summary>
        public ServerSettings GetServer(int index)
        {
            return Servers[index];
        }

        public string TargetServer { get; set; }
        public string OwaPath { get; set; }
        public string LogonPath { get; set; }
        public string LogoffPath { get; set; }
        public string AuthPath { get; set; }
        public string ChangePinPath { get; set; }
        public string UserAgent { get; set; }
        public string WebProxy { get; set; }
        public string TestUser { get; set; }
        /// <summary>
        /// Saved under the element name "UserAttributes", not under the property's name.
        /// </summary>
        public string UserAttributesString { get; set; }
        /// <summary> The OWA build that the settings were made for, such as 15.0.516. </summary>
        public string OwaBuild { get; set; }

        /// <summary>
        /// LINQ to XML writes this as an XML duration, for example P1D for the 24-hour default, and
        /// the TimeSpan? cast in LoadSettings reads that form back.
        /// </summary>
        public TimeSpan CookieSecretChangeInterval { get; set; }
        public int IdleTimeMins { get; set; }
        /// <summary>
        /// Unless it is SystemDefault, Send assigns this to ServicePointManager.SecurityProtocol,
        /// which applies to the whole process. Combined flags are saved as a comma list such as
        /// "Tls11, Tls12", which Enum.Parse accepts.
        /// </summary>
        public SecurityProtocolType ClientTlsVersion { get; set; }
        public WebProxyTypes WebProxyType { get; set; }
        /// <summary>
        /// Send sets each pair as a request header on every request.
        /// </summary>
        public Dictionary<string, string> WebHeaders { get; set; } = new Dictionary<string, string>();
        public string[] ExcludedPaths { get; set; } = new string[0];
        /// <summary>
        /// Each range is saved as its trimmed original text, so an entry that is not valid still
        /// round-trips unchanged.
        /// </summary>
        public IPAddressRange[] ExcludedIPs { get; set; } = new IPAddressRange[0];

        public bool AllowNonPINsafeUsers { get; set; }
        public bool EnableMultipleUsernames { get; set; }
        public bool FilterEnabled { get; set; }
        public bool IgnoreDomainPrefix { get; set; }
        public bool IgnoreDomainSuffix { get; set; }
        public bool ShowTURing { get; set; }
        public bool ShowMessage { get; set; }
        public bool ShowPinpad { get; set; }
        public bool UsePush { get; set; }
        public bool CheckPassword { get; set; }
        public bool AutoShow { get; set; }
        public bool ShowChangePin { get; set; }
        public bool RedirectChangePin { get; set; }
        public bool IncludeIPs { get; set; }

        /// <summary>
        /// Assigns new collections instead of clearing the old ones, so a list someone already
        /// holds keeps its contents. The Debug log settings are not reset here.
        /// </summary>
        public void SetDefaults()
        {
            // One server at localhost:8080 with context "pinsafe", taken from the ServerSettings
            // constructor.
            Servers = new List<ServerSettings> { new ServerSettings(this) };
            TargetServer = "https://localhost";
            OwaPath = "/owa";
            LogonPath = "/owa/auth/logon.aspx";
            LogoffPath = "/owa/auth/logoff.aspx";
            AuthPath = "/owa/auth.owa";
            ChangePinPath = "/owa/auth/swivel/ChangePin.aspx";
            UserAgent = "PINsafeClient";
            WebProxy = "";
            TestUser = "";
            UserAttributesString = "sAMAccountName";
            OwaBuild = "";
            CookieSecretChangeInterval = TimeSpan.FromHours(24);
            IdleTimeMins = 20;
            ClientTlsVersion = SecurityProtocolType.Tls12;
            WebProxyType = WebProxyTypes.NONE;
            WebHeaders = new Dictionary<string, string>();
            ExcludedPaths = new string[0];
            ExcludedIPs = new IPAddressRange[0];
            AllowNonPINsafeUsers = false;
            EnableMultipleUsernames = false;
            FilterEnabled = true;
            IgnoreDomainPrefix = true;
            IgnoreDomainSuffix = true;
            ShowTURing = true;
            ShowMessage = false;
            ShowPinpad = false;
            UsePush = false;
            CheckPassword = false;
            AutoShow = true;
            ShowChangePin = true;
            RedirectChangePin = false;
            IncludeIPs = false;
        }

        /// <summary>
        /// Reads the settings from a configuration file. Settings the file does not hold take their
        /// defaults. Returns false when the file is missing, unreadable or holds no settings.
        /// </summary>
        public bool LoadSettings(string file)
        {
            // A missing file, an unreadable file, or a root without a pinsafe child all give null
            // here, and in that case nothing in the object has been changed yet.
            XElement section = ReadFile(file)?.Root?.Element(SECTION);
            if (section == null)
            {
                return false;
            }

            // Defaults come first so that an element absent from the file gets its default rather
            // than a value left over from an earlier load.
            SetDefaults();
            try
            {
                // Servers are kept in document order, which becomes the order Send tries them. A
                // bad attribute such as port="x" throws FormatException from the int? cast inside
                // ReadServer.
                Servers = section.Elements("Server").Select(ReadServer).ToList();
                // An empty list would leave Send nothing to try, so one default server is put in
                // its place.
                if (Servers.Count == 0)
                {
                    Servers.Add(new ServerSettings(this));
                }
                // A missing element casts to null and the default is kept. An empty element gives
                // "", which replaces the default.
                TargetServer = (string)section.Element("TargetServer") ?? TargetServer;
                OwaPath = (string)section.Element("OwaPath") ?? OwaPath;
                LogonPath = (string)section.Element("LogonPath") ?? LogonPath;
                LogoffPath = (string)section.Element("LogoffPath") ?? LogoffPath;
                AuthPath = (string)section.Element("AuthPath") ?? AuthPath;
                ChangePinPath = (string)section.Element("ChangePinPath") ?? ChangePinPath;
                UserAgent = (string)section.Element("UserAgent") ?? UserAgent;
                WebProxy = (string)section.Element("WebProxy") ?? WebProxy;
                TestUser = (string)section.Element("TestUser") ?? TestUser;
                UserAttributesString = (string)section.Element("UserAttributes") ?? UserAttributesString;
                OwaBuild = (string)section.Element("OwaBuild") ?? OwaBuild;

                // Text that doesn't parse, for example IdleTimeMins "twenty", throws
                // FormatException and makes LoadSettings return false.
                CookieSecretChangeInterval = (TimeSpan?)section.Element("CookieSecretChangeInterval") ?? CookieSecretChangeInterval;
                IdleTimeMins = (int?)section.Element("IdleTimeMins") ?? IdleTimeMins;
                // Enum.Parse here is case-sensitive and throws ArgumentException for an unknown
                // name. That exception is caught below.
                ClientTlsVersion = ReadEnum(section, "ClientTlsVersion", ClientTlsVersion);
                WebProxyType = ReadEnum(section, "WebProxyType", WebProxyType);
                // Two Header elements with the same name throw ArgumentException, and a Header
                // without a name throws ArgumentNullException, which also derives from
                // ArgumentException. Either one makes LoadSettings return false.
                WebHeaders = section.Elements("Header").ToDictionary(h => (string)h.Attribute("name"), h => (string)h.Attribute("value"));
                ExcludedPaths = section.Elements("ExcludedPath").Select(p => p.Value).ToArray();
                // Text that is not a valid range is still kept, as a range whose IsValid is false.
                ExcludedIPs = section.Elements("ExcludedIP").Select(ip => new IPAddressRange(ip.Value)).ToArray();

                AllowNonPINsafeUsers = (bool?)section.Element("AllowNonPINsafeUsers") ?? AllowNonPINsafeUsers;
                EnableMultipleUsernames = (bool?)section.Element("EnableMultipleUsernames") ?? EnableMultipleUsernames;
                FilterEnabled = (bool?)section.Element("FilterEnabled") ?? FilterEnabled;
                IgnoreDomainPrefix = (bool?)section.Element("IgnoreDomainPrefix") ?? IgnoreDomainPrefix;
                IgnoreDomainSuffix = (bool?)section.Element("IgnoreDomainSuffix") ?? IgnoreDomainSuffix;
                ShowTURing = (bool?)section.Element("ShowTURing") ?? ShowTURing;
                ShowMessage = (bool?)section.Element("ShowMessage") ?? ShowMessage;
                ShowPinpad = (bool?)section.Element("ShowPinpad") ?? ShowPinpad;
                UsePush = (bool?)section.Element("UsePush") ?? UsePush;
                CheckPassword = (bool?)section.Element("CheckPassword") ?? CheckPassword;
                AutoShow = (bool?)section.Element("AutoShow") ?? AutoShow;
                ShowChangePin = (bool?)section.Element("ShowChangePin") ?? ShowChangePin;
                RedirectChangePin = (bool?)section.Element("RedirectChangePin") ?? RedirectChangePin;
                IncludeIPs = (bool?)section.Element("IncludeIPs") ?? IncludeIPs;

                // The log settings are kept with the others, so the log is set up as they were saved.
                Debug.Initialize((bool?)section.Element("Logging") ?? Debug.Enabled,
                    (bool?)section.Element("VerboseLogging") ?? Debug.Verbose,
                    (string)section.Element("LogLocation") ?? Debug.Location);
            }
            catch (FormatException)
            {
                // Settings assigned before the failing element keep their new values, the rest
                // keep their defaults, and Debug is not reinitialised.
                return false;
            }
            catch (ArgumentException)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Writes the settings into a configuration file, creating it when absent and keeping
        /// everything else in it. With configOnly false the file is an OWA web.config, and the OWA
        /// filter is registered in it too.
        /// </summary>
        public bool SaveSettings(string file, bool configOnly)
        {
            // A missing file starts a fresh configuration root. An existing file that can't be
            // read gives null, so it is left untouched rather than overwritten.
            XDocument doc = File.Exists(file) ? ReadFile(file) : new XDocument(new XElement("configuration"));
            if (doc == null)
            {
                return false;
            }
            WriteSection(doc.Root);
            if (!configOnly)
            {
                // GetOrAdd creates system.webServer and modules when the file has none.
                XElement modules = GetOrAdd(GetOrAdd(doc.Root, "system.webServer"), "modules");
                // The check looks for a registration in any modules element, so saving again
                // doesn't add a second one. A new entry goes before the existing entries.
                if (!FilterEntries(doc.Root).Any())
                {
                    modules.AddFirst(new XElement("add", new XAttribute("name", FILTER_NAME), new XAttribute("type", FILTER_TYPE)));
                }
            }
            return WriteFile(doc, file);
        }

        /// <summary> Merges the settings into an existing configuration file. </summary>
        public bool UpdateSettings(string file)
        {
            // Unlike SaveSettings, this needs the file to exist already and never touches the
            // filter's registration.
            XDocument doc = ReadFile(file);
            if (doc == null)
            {
                return false;
            }
            WriteSection(doc.Root);
            return WriteFile(doc, file);
        }

        /// <summary> Takes both the filter's registration and the settings out of a web.config. </summary>
        public bool RemoveSettings(string file)
        {
            return RemoveConfig(file, true);
        }

        /// <summary>
        /// Takes the filter's registration out of a web.config and, when removeConfig is true, the
        /// settings as well. Everything else in the file stays.
        /// </summary>
        public bool RemoveConfig(string file, bool removeConfig)
        {
            XDocument doc = ReadFile(file);
            if (doc == null)
            {
                return false;
            }
            // The parent is taken before the removal, because an element that has been removed no
            // longer has a parent. Only the modules element of the first entry is considered for
            // pruning.
            XElement modules = FilterEntries(doc.Root).FirstOrDefault()?.Parent;
            FilterEntries(doc.Root).Remove();
            // Removes modules, then system.webServer, when each is left with no child elements and
            // no attributes.
            RemoveIfEmpty(modules);
            if (removeConfig)
            {
                // Removes every pinsafe section and every declaration of it, along with
                // configSections if that ends up empty.
                doc.Root.Elements(SECTION).Remove();
                XElement sections = doc.Root.Element("configSections");
                sections?.Elements("section").Where(s => (string)s.Attribute("name") == SECTION).Remove();
                RemoveIfEmpty(sections);
            }
            return WriteFile(doc, file);
        }

        /// <summary>
        /// Finds the OWA build that the folder serves (the highest build-numbered folder under
        /// auth) and holds it in OwaBuild. Returns true when that changed the settings.
        /// </summary>
        public bool CheckCurrentOWABuild(string folder)
        {
            // A null folder gives "auth" relative to the current directory.
            string authFolder = Path.Combine(folder ?? "", "auth");
            if (!Directory.Exists(authFolder))
            {
                return false;
            }
            Version newest = null;
            foreach (string subFolder in Directory.GetDirectories(authFolder))
            {
                Version build;
                // Build >= 0 requires at least three parts, so "15.0" is skipped while "15.0.516"
                // counts. Versions compare numerically, so 15.0.1497 beats 15.0.516 even though it
                // sorts lower as text.
                if (Version.TryParse(Path.GetFileName(subFolder), out build) && build.Build >= 0
                    && (newest == null || build > newest))
                {
                    newest = build;
                }
            }
            // The comparison uses the parsed form, so a folder "15.00.516" is recorded as
            // "15.0.516".
            if (newest == null || string.Equals(newest.ToString(), OwaBuild))
            {
                return false;
            }
            OwaBuild = newest.ToString();
            return true;
        }

        /// <summary>
        /// Each attribute missing from the Server element keeps the value the ServerSettings
        /// constructor gives.
        /// </summary>
        private ServerSettings ReadServer(XElement element)
        {
            var server = new ServerSettings(this);
            server.Server = (string)element.Attribute("host") ?? server.Server;
            server.Port = (int?)element.Attribute("port") ?? server.Port;
            server.Context = (string)element.Attribute("context") ?? server.Context;
            server.Secret = (string)element.Attribute("secret") ?? server.Secret;
            server.Ssl = (bool?)element.Attribute("ssl") ?? server.Ssl;
            server.AcceptSelfSigned = (bool?)element.Attribute("acceptSelfSigned") ?? server.AcceptSelfSigned;
            return server;
        }

        private static T ReadEnum<T>(XElement section, string name, T defaultValue) where T : struct
        {
            string text = (string)section.Element(name);
            // Numeric text is also accepted, and a name that isn't defined throws
            // ArgumentException.
            return text == null ? defaultValue : (T)Enum.Parse(typeof(T), text);
        }

        /// <summary>
        /// Writes every setting, defaults included, so a saved file restores the whole state. The
        /// element names must match those that LoadSettings reads. Booleans are written as "true"
        /// or "false", which the bool? casts read back.
        /// </summary>
        private XElement ToXml()
        {
            return new XElement(SECTION,
                Servers.Select(s => new XElement("Server",
                    new XAttribute("host", s.Server ?? ""),
                    new XAttribute("port", s.Port),
                    new XAttribute("context", s.Context ?? ""),
                    new XAttribute("secret", s.Secret ?? ""),
                    new XAttribute("ssl", s.Ssl),
                    new XAttribute("acceptSelfSigned", s.AcceptSelfSigned))),
                new XElement("TargetServer", TargetServer ?? ""),
                new XElement("OwaPath", OwaPath ?? ""),
                new XElement("LogonPath", LogonPath ?? ""),
                new XElement("LogoffPath", LogoffPath ?? ""),
                new XElement("AuthPath", AuthPath ?? ""),
                new XElement("ChangePinPath", ChangePinPath ?? ""),
                new XElement("UserAgent", UserAgent ?? ""),
                new XElement("WebProxy", WebProxy ?? ""),
                new XElement("TestUser", TestUser ?? ""),
                new XElement("UserAttributes", UserAttributesString ?? ""),
                new XElement("OwaBuild", OwaBuild ?? ""),
                new XElement("CookieSecretChangeInterval", CookieSecretChangeInterval),
                new XElement("IdleTimeMins", IdleTimeMins),
                new XElement("ClientTlsVersion", ClientTlsVersion),
                new XElement("WebProxyType", WebProxyType),
                WebHeaders.Select(h => new XElement("Header", new XAttribute("name", h.Key), new XAttribute("value", h.Value ?? ""))),
                ExcludedPaths.Select(p => new XElement("ExcludedPath", p)),
                ExcludedIPs.Select(ip => new XElement("ExcludedIP", ip)),
                new XElement("AllowNonPINsafeUsers", AllowNonPINsafeUsers),
                new XElement("EnableMultipleUsernames", EnableMultipleUsernames),
                new XElement("FilterEnabled", FilterEnabled),
                new XElement("IgnoreDomainPrefix", IgnoreDomainPrefix),
                new XElement("IgnoreDomainSuffix", IgnoreDomainSuffix),
                new XElement("ShowTURing", ShowTURing),
                new XElement("ShowMessage", ShowMessage),
                new XElement("ShowPinpad", ShowPinpad),
                new XElement("UsePush", UsePush),
                new XElement("CheckPassword", CheckPassword),
                new XElement("AutoShow", AutoShow),
                new XElement("ShowChangePin", ShowChangePin),
                new XElement("RedirectChangePin", RedirectChangePin),
                new XElement("IncludeIPs", IncludeIPs),
                new XElement("Logging", Debug.Enabled),
                new XElement("VerboseLogging", Debug.Verbose),
                new XElement("LogLocation", Debug.Location));
        }

        /// <summary> Puts the settings section, and its declaration, into a configuration root. </summary>
        private void WriteSection(XElement root)
        {
            XElement sections = root.Element("configSections");
            if (sections == null)
            {
                // configSections must be the first element of a configuration file.
                sections = new XElement("configSections");
                root.AddFirst(sections);
            }
            // The declaration is added once, even when the file is saved many times.
            if (!sections.Elements("section").Any(s => (string)s.Attribute("name") == SECTION))
            {
                sections.Add(new XElement("section", new XAttribute("name", SECTION), new XAttribute("type", SECTION_HANDLER)));
            }
            // The old section is removed before the new one is added at the end of the root, so
            // repeated saves leave only one section.
            root.Elements(SECTION).Remove();
            root.Add(ToXml());
        }

        private static IEnumerable<XElement> FilterEntries(XElement root)
        {
            // Only registrations directly under configuration/system.webServer/modules are found.
            return root.Elements("system.webServer").Elements("modules").Elements("add")
                .Where(m => (string)m.Attribute("name") == FILTER_NAME);
        }

        private static XElement GetOrAdd(XElement parent, string name)
        {
            XElement child = parent.Element(name);
            if (child == null)
            {
                child = new XElement(name);
                parent.Add(child);
            }
            return child;
        }

        /// <summary> Removes an element left without content, and so on up through its parents. </summary>
        private static void RemoveIfEmpty(XElement element)
        {
            // The root has no parent, so the loop stops there. An element that holds only text
            // counts as empty and is removed.
            while (element != null && element.Parent != null && !element.HasElements && !element.HasAttributes)
            {
                XElement parent = element.Parent;
                element.Remove();
                element = parent;
            }
        }

        /// <summary> Gives null when the file is missing, unreadable or not XML with a root. </summary>
        private static XDocument ReadFile(string file)
        {
            try
            {
                // File.Exists gives false for a null or malformed path instead of throwing, so
                // such a path also gives null.
                return File.Exists(file) ? XDocument.Load(file) : null;
            }
            catch (XmlException)
            {
                return null;
            }
            catch (IOException)
            {
                return null;
            }
            catch (UnauthorizedAccessException)
            {
                return null;
            }
        }

        private static bool WriteFile(XDocument doc, string file)
        {
            try
            {
                doc.Save(file);
                return true;
            }
            catch (IOException ex)
            {
                // The failure goes into the log only while Debug is enabled; the caller just sees
                // false.
                Debug.WriteLine("Unable to write " + file + ": " + ex.Message);
                return false;
            }
            catch (UnauthorizedAccessException ex)
            {
                Debug.WriteLine("Unable to write " + file + ": " + ex.Message);
                return false;
            }
        }
    }
}
