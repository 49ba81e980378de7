/*
 * Windows Installer custom actions that hook an add-on into the Exchange OWA front end and take it
 * out again. InstallFilter finds the OWA folder through the registry. It loads settings from that
 * folder's web.config, then from a default config location, then falls back to defaults, writes
 * them back into web.config and restarts IIS. ModifyLogon takes the folder from the installer's
 * custom action data and patches auth\Logon.aspx by splicing markup in at fixed text anchors,
 * keeping the unpatched page as Logon.aspx.sav. UninstallFilter removes the settings and puts that
 * backup back, and the IIS helpers run iisreset and wait for it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text;
using Microsoft.Deployment.WindowsInstaller;
using Microsoft.Win32;
using com.cydalix.pinsafe;

namespace InstallUtils
{
    /// <summary>
    /// Each [CustomAction] method is an installer entry point that receives the Session, and every
    /// one returns Success except ModifyLogon, which turns a nonzero patch result into Failure.
    /// </summary>
    public class CustomActions
    {
        /// <summary>
        /// Under HKLM, a value in this key named by an executable's full path with the data
        /// RUNASADMIN makes Windows run that executable elevated.
        /// </summary>
        const string APP_COMPAT_KEY = @"SOFTWARE\Microsoft\Windows NT\CurrentVersion\AppCompatFlags\Layers";
        /// <summary>
        /// Used when the registry gives no MsiInstallPath; GetOwaLocation appends
        /// FrontEnd\HttpProxy\Owa to it, and the trailing backslash is handled there.
        /// </summary>
        const string DEFAULT_EXCHANGE_LOCATION = @"C:\Program Files\Microsoft\Exchange Server\v15\";
        /// <summary>
        /// Starts with a backslash because the folders it is appended to, such as the result of
        /// GetOwaLocation, carry no trailing separator.
        /// </summary>
        const string WEB_CONFIG = @"\web.config";

        [CustomAction]
        public static ActionResult InstallFilter(Session session)
        {
            // Debug output is set up before any settings are loaded or saved.
            com.cydalix.pinsafe.Debug.Initialize(true, false, "");
            // The folder comes from the registry, not from session properties, so this action does
            // not depend on custom action data.
            string folder = GetOwaLocation();
            SwivelSettings settings = new SwivelSettings(false);
            string filename = folder + WEB_CONFIG;
            // Short-circuit order: the default config location is read only when the OWA
            // web.config fails to load, and defaults are applied only when both loads return
            // false.
            if (!(settings.LoadSettings(filename)
                  || settings.LoadSettings(SwivelSettings.DefaultConfigLocation)))
            {
                settings.SetDefaults();
            }

            // Settings are always written to the OWA web.config, even when they were read from the
            // default location.
            settings.SaveSettings(filename, false);
            // The restart makes IIS pick up the changed web.config; the same session is passed
            // through to ResetIis.
            ResetIis(session);
            return ActionResult.Success;
        }
        [CustomAction]
        public static ActionResult ModifyLogon(Session session)
        {
            // The installer fills CustomActionData with an "OWAFolder" entry, so this method needs
            // no registry lookup.
            string folder = session.CustomActionData["OWAFolder"];

            session.Log("OWA location: " + folder);

            // Session.Log is passed as the DebugWrite callback, so every patch message goes into
            // the install log; only result 0 counts as success.
            if (ModifyLogonPage(folder, session.Log) == 0)
            {
                return ActionResult.Success;
            }
            return ActionResult.Failure;
        }

        [CustomAction]
        public static ActionResult ResetIis(Session session)
        {
            // Process.Start can return null, which the ?. guards against; the call blocks until
            // iisreset exits, and its exit code is ignored.
            using(var iis = Process.Start("iisreset", "/noforce"))
            {
                iis?.WaitForExit();
            }
            return ActionResult.Success;
        }
        [CustomAction]
        public static ActionResult StopIis(Session session)
        {
            using (var iis = Process.Start("iisreset", "/stop"))
            {
                iis?.WaitForExit();
            }
            return ActionResult.Success;
        }

        [CustomAction]
        public static ActionResult StartIis(Session session)
        {
            using (var iis = Process.Start("iisreset", "/start"))
            {
                iis?.WaitForExit();
            }
            return ActionResult.Success;
        }
        /// <summary>
        /// Reverses InstallFilter and ModifyLogonPage: settings are removed from web.config, and
        /// the saved original logon page replaces the patched one when a .sav file exists.
        /// </summary>
        [CustomAction]
        public static ActionResult UninstallFilter(Session session)
        {
            SwivelSettings settings = new SwivelSettings(false);
            string folder = GetOwaLocation();
            settings.RemoveSettings(folder + WEB_CONFIG);

            const string SUB_DIR = @"\auth";

            //Put back the unmodified logon.aspx
            var savFilename = folder + SUB_DIR + @"\Logon.aspx.sav";
            if (File.Exists(savFilename))
            {
                var aspxFilename = folder + SUB_DIR + @"\Logon.aspx";
                if (File.Exists(aspxFilename))
                {
                    // File.Move throws when the destination exists, so the patched page must be
                    // deleted before the backup is renamed over it.
                    File.Delete(aspxFilename);
                }
                // When no .sav exists the current page is left as it is; any .old file from a
                // repeat patch stays on disk.
                File.Move(savFilename, aspxFilename);
            }

            return ActionResult.Success;
        }

        private static void SetRunAsAdmin(string exePath)
        {
            // With the factory's defaults the key is opened writable and created when missing.
            using (RegistryFolder regFolder = RegistryFolder.FolderFromLocalMachine(APP_COMPAT_KEY))
            {
                regFolder.SetString(exePath, "RUNASADMIN");
                regFolder.Save();
            }
        }

        private static void UnsetRunAsAdmin(string exePath)
        {
            using (RegistryFolder regFolder = RegistryFolder.FolderFromLocalMachine(APP_COMPAT_KEY))
            {
                regFolder.DeleteValue(exePath);
                regFolder.Save();
            }
        }

        /// <summary>
        /// Looks up the Exchange install path and returns its OWA front-end folder, never null.
        /// CreateSubKey opens or creates the keys, which needs write access to HKLM; any exception
        /// is caught, written to the console, and the default path is used.
        /// </summary>
        public static string GetOwaLocation()
        {
            string result = null;
            try 
            {
                using (var path = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\ExchangeServer\v15"))
                {
                    if (path != null)
                    {
                        using (var setup = path.CreateSubKey("Setup"))
                        {
                            if (setup != null)
                            {
                                // A missing MsiInstallPath value also falls back to the default
                                // install root.
                                result = setup.GetValue("MsiInstallPath")?.ToString() ?? DEFAULT_EXCHANGE_LOCATION;
                            }
                        }
                    }
                }
            } 
            catch 
            {
                Console.Out.WriteLine("Unable to locate OWA installation folder");
            }
            if (result == null)
            {
                result = DEFAULT_EXCHANGE_LOCATION;
            }
            // Example: "D:\Exchange\" becomes "D:\Exchange\FrontEnd\HttpProxy\Owa", and
            // "D:\Exchange" gets the separator added, giving the same result.
            if (result.EndsWith(@"\"))
            {
                result = result + @"FrontEnd\HttpProxy\Owa";
            }
            else
            {
                result = result + @"\FrontEnd\HttpProxy\Owa";
            }
            return result;
        }

        /// <summary>
        /// Accepts a folder only if it exists and holds both web.config and an auth subfolder, the
        /// two items the patch and uninstall steps use.
        /// </summary>
        public static bool OwaLocationValid(string folder)
        {
            if (string.IsNullOrEmpty(folder))
            {
                return false;
            }
            if (!Directory.Exists(folder))
            {
                return false;
            }
            // Throw a wobbly if the folder doesn't look like OWA's auth folder
            if (!File.Exists(folder + WEB_CONFIG))
            {
                return false;
            }
            return Directory.Exists(folder + @"\auth");
        }

/* Modify logon.aspx
1. Before the first import directive add the line '<%@ Import namespace="com.cydalix.pinsafe"%>'
2. Right before the head end ('</head>') add 
'<link type="text/css" rel="stylesheet" href="./swivel/pinsafe.css"/>' and
'<script type="text/javascript" src="./swivel/pinsafe.js"></script>'
3. Set loading of Javascript to start in body tag by changing 
   '<body' to '<body onload="CheckClient();"'
4. In form tag change action='SwivelLogon.aspx'
5. In username input field add blur event by changing
   '<input id="username"' to '<input id="username" onblur="CheckUser();"'
6. Just after showPasswordCheck div (right before form submit input) add the one-time code field,
   the hidden option fields and the pinpad, security string and push controls.
7. After the div following the form submit input, add the Change PIN link.
*/
        public static int ModifyLogonPage(string folder, Action<string> DebugWrite)
        {
            // An empty or null folder falls back to the process's current directory.
            if (string.IsNullOrEmpty(folder))
            {
                folder = Directory.GetCurrentDirectory();
                DebugWrite("No folder specified: using current folder: \""
                            + folder + "\"");
            }
            const string SUB_DIR = @"\auth";
            const string OWA_FILENAME = SUB_DIR + @"\Logon.aspx";

            string filename = folder + WEB_CONFIG;

            SwivelSettings settings = new SwivelSettings();
            // A missing web.config is not an error here: defaults are used, and
            // CheckCurrentOWABuild can still cause them to be saved.
            if (File.Exists(filename))
            {
                DebugWrite("Loading settings from \"" + filename + "\"");
                settings.LoadSettings(filename);
            }
            else
            {
                DebugWrite("Using default settings");
                settings.SetDefaults();
            }

            // The settings are written back only when CheckCurrentOWABuild returns true for this
            // folder.
            if (settings.CheckCurrentOWABuild(folder))
            {
                DebugWrite("Settings updated: saved");
                settings.SaveSettings(filename, false);
            }

            filename = folder + OWA_FILENAME;
            if (!File.Exists(filename))
            {
                filename = folder + (filename.StartsWith(@"\") ? "" : @"\") + filename;
            }
            if (!File.Exists(filename))
            {
                DebugWrite("File " + filename + " does not exist");
                return 2;
            }

            DebugWrite(" Modifying logon page \"" + filename + "\"");

            string content;
            using (StreamReader reader = new StreamReader(filename))
            {
                content = reader.ReadToEnd();
            }
            StringBuilder modified = new StringBuilder();

            bool isModified = false;
            string backupName = filename + ".sav";
            // A page that already contains the marker text (case-insensitive) is treated as
            // patched, and the splice restarts from the .sav original so the markup is not
            // inserted twice. Without that backup the method gives up with 5.
            int posn = content.IndexOf("pinsafe", StringComparison.OrdinalIgnoreCase);
            if (posn > 0)
            {
                isModified = true;
                if (!File.Exists(backupName))
                {
                    DebugWrite("Page has already been customised, and no backup exists.");
                    return 5;
                }

                using (StreamReader reader = new StreamReader(backupName))
                {
                    content = reader.ReadToEnd();
                }
            }

            // Splicing scheme: old marks where the copied prefix of the original ends and posn
            // finds the next anchor. Each step appends content[old..posn), then the insertion.
            // Anchors must occur in this order, and any missing one returns 3 before anything is
            // written.
            posn = content.IndexOf("<%@ Import", StringComparison.Ordinal);
            if (posn < 0)
            {
                DebugWrite("Unable to find expected text: \"<%@ Import\"");
                return 3;
            }
            modified.Append(content.Substring(0, posn));
            modified.Append("<%@ Import namespace=\"com.cydalix.pinsafe\"%>\r\n");
            int old = posn;

            // "</head>" is searched for from the opening "<html" on.
            posn = content.IndexOf("<html", old, StringComparison.OrdinalIgnoreCase);
            if (posn < 0)
            {
                DebugWrite("Unable to find expected text: \"<html\"");
                return 3;
            }
            posn = content.IndexOf("</head>", posn, StringComparison.OrdinalIgnoreCase);
            if (posn < 0) {
                DebugWrite("Unable to find expected text: \"</head>\"");
                return 3;
            }
            // Copies from the first Import directive up to just before </head>, so the stylesheet
            // link and script land inside the head.
            modified.Append(content.Substring(old, posn - old));
            old = posn;

            modified.Append("<link type=\"text/css\" rel=\"stylesheet\" href=\"./swivel/pinsafe.css\"/>");
            modified.Append("<script type=\"text/javascript\" src=\"./swivel/pinsafe.js\"></script>\r\n");

            posn = content.IndexOf("<body", old, StringComparison.OrdinalIgnoreCase);
            if (posn < 0)
            {
                DebugWrite("Unable to find expected text: \"<body\"");
                return 3;
            }
            // Skipping the five characters of "<body" places the attribute right after the tag
            // name, so "<body class=x>" becomes "<body onload="CheckClient();" class=x>".
            posn += 5;
            modified.Append(content.Substring(old, posn - old));
            old = posn;

            modified.Append(@" onload=""CheckClient();""");

            posn = content.IndexOf("<form", old, StringComparison.OrdinalIgnoreCase);
            if (posn < 0)
            {
                DebugWrite("Unable to find expected text: \"<form\"");
                return 3;
            }
            posn = content.IndexOf("action=", posn, StringComparison.OrdinalIgnoreCase);
            if (posn < 0)
            {
                DebugWrite("Unable to find expected text: \"action=\"");
                return 3;
            }
            // Skipping "action=" leaves content[old] on the opening quote. Searching for that same
            // character finds the closing quote whether it is ' or ", and old moves past it, so
            // the old value is dropped. Example: action="x.dll" becomes action="SwivelLogon.aspx".
            posn += 7;
            modified.Append(content.Substring(old, posn - old));
            old = posn;
            posn = content.IndexOf(content[old], old + 1);
            if (posn < 0)
            {
                DebugWrite("Unable to find expected text: end-quote");
                return 3;
            }
            old = posn + 1;
            modified.Append("\"SwivelLogon.aspx\"");
            
            // The search starts at the top of the page, so the username input must come after the
            // form's action attribute; otherwise posn - old is negative and Substring throws.
            posn = content.IndexOf("<input id=\"username\"", StringComparison.OrdinalIgnoreCase);
            if (posn < 0)
            {
                DebugWrite("Unable to find expected text: \"<input id=username\"");
                return 3;
            }
            // The attribute goes just before the '>' that closes the username tag, so the tag's
            // existing attributes are kept.
            posn = content.IndexOf(">", posn, StringComparison.Ordinal);
            if (posn < 0)
            {
                DebugWrite("Unable to find expected text: end of username field");
                return 3;
            }
            modified.Append(content.Substring(old, posn - old));
            old = posn;

            modified.Append(@" onblur=""CheckUser();""");

            posn = content.IndexOf("\"showPasswordCheck\"", old, StringComparison.OrdinalIgnoreCase);
            if (posn < 0)
            {
                DebugWrite("Unable to find expected text: \"<input id=showPasswordCheck\"");
                return 3;
            }
            posn = content.IndexOf("</div>", posn, StringComparison.OrdinalIgnoreCase);
            if (posn < 0)
            {
                DebugWrite("Unable to find expected text: \"</div>\"");
                return 3;
            }
            // Adding 6, the length of "</div>", keeps that closing tag in the copied text.
            posn += 6;
            modified.Append(content.Substring(old, posn - old));
            old = posn;

            modified.Append(@"
        <span id=""spnOTC"" style=""display:none"">
          <div class=""signInInputLabel"" id=""otcLabel"">One-Time Code:</div>
		  <div><input id=""otc"" name=""otc"" type=""password"" class=""signInInputText"" aria-labelledby=""otcLabel"">
			<span style=""display:none"">
            <input type=""checkbox"" name=""noSwivel"" id=""noSwivel"" />
            <input type=""checkbox"" name=""allowUnknown"" id=""allowUnknown"" />
            <input type=""checkbox"" name=""userExists"" id=""userExists"" />
            <input type=""checkbox"" name=""showTuring"" id=""showTuring"" />
            <input type=""checkbox"" name=""showMessage"" id=""showMessage"" />
            <input type=""checkbox"" name=""autoShow"" id=""autoShow"" />
            <input type=""checkbox"" name=""showPinpad"" id=""showPinpad"" />
            <input type=""checkbox"" name=""showChangePin"" id=""showChangePin"" />
			<input type=""checkbox"" name=""allowMultiUsernames"" id=""allowMultiUsernames"" />
            <input type=""checkbox"" name=""usePush"" id=""usePush"" />
			<input type=""text"" name=""userAttribute"" id=""userAttribute"" />
            <input type=""password"" name=""sessionId"" id=""sessionId"" />
			</span>
          </div>
        </span>
        <span id=""spnSwivelImage"" style=""display:none"">
		  <div class=""swivelPinpad"" id=""divPinpad"" style=""display:none"">
			<table>
			  <tr>
			    <td><img id=""imgPinpad1"" onclick=""AddDigit('1')"" src=""./swivel/pinpadBlank.png"" /></td>
			    <td><img id=""imgPinpad2"" onclick=""AddDigit('2')"" src=""./swivel/pinpadBlank.png"" /></td>
			    <td><img id=""imgPinpad3"" onclick=""AddDigit('3')"" src=""./swivel/pinpadBlank.png"" /></td>
			  </tr>
			  <tr>
			    <td><img id=""imgPinpad4"" onclick=""AddDigit('4')"" src=""./swivel/pinpadBlank.png"" /></td>
			    <td><img id=""imgPinpad5"" onclick=""AddDigit('5')"" src=""./swivel/pinpadBlank.png"" /></td>
			    <td><img id=""imgPinpad6"" onclick=""AddDigit('6')"" src=""./swivel/pinpadBlank.png"" /></td>
			  </tr>
			  <tr>
			    <td><img id=""imgPinpad7"" onclick=""AddDigit('7')"" src=""./swivel/pinpadBlank.png"" /></td>
			    <td><img id=""imgPinpad8"" onclick=""AddDigit('8')"" src=""./swivel/pinpadBlank.png"" /></td>
			    <td><img id=""imgPinpad9"" onclick=""AddDigit('9')"" src=""./swivel/pinpadBlank.png"" /></td>
			  </tr>
			  <tr>
			    <td><img src=""./swivel/pinpadRefresh.png"" onclick=""ShowPinpad()"" /></td>
			    <td><img id=""imgPinpad0"" onclick=""AddDigit('0')"" src=""./swivel/pinpadBlank.png"" /></td>
			    <td><img src=""./swivel/pinpadClear.png"" onclick=""ClearOtc()"" /></td>
			  </tr>
			</table>
          </div>
		  <div class=""swivelImage"" id=""divPinpadButton"" style=""display:none"">
			<div id=""PinpadButton""><input type=""button"" class=""btnSwivel"" value=""Show PINpad"" onclick=""ShowPinpad()"" /></div>
		  </div>
		  <div class=""swivelImage"" id=""divTuring"" style=""display:none"">
			<div class=""turingImage"" id=""divTuringImage""><img id=""TuringImage"" src=""./swivel/turingBlank.jpg"" /></div>
			<div id=""TuringButton""><input type=""button"" class=""btnSwivel"" value=""New Security String"" onclick=""ShowTuring()"" /></div>
			<div id=""MessageButton"" style=""display:none""><input type=""button"" class=""btnSwivel"" value=""New Message"" onclick=""ShowMessage()"" /></div>
          </div>
          <div class=""swivelImage"" id=""divPush"" style=""display:none"">
            <input type=""button"" class=""btnSwivel"" value=""Push"" onClick=""StartPush()"" />
          </div>
        </span>
");

            // Everything from after the inserted block up to the submit input is copied unchanged.
            posn = content.IndexOf(@"<input type=""submit""", old, StringComparison.OrdinalIgnoreCase);
            if (posn < 0)
            {
                DebugWrite("Unable to find expected text: \"<input type=submit\"");
                return 3;
            }
            modified.Append(content.Substring(old, posn - old));
            old = posn;

            posn = content.IndexOf("</div>", old, StringComparison.OrdinalIgnoreCase);
            if (posn < 0)
            {
                DebugWrite("Unable to find expected text: \"</div\"");
                return 3;
            }
            // The copy runs through the first </div> after the submit input, including its six
            // characters, and the Change PIN block follows it.
            modified.Append(content.Substring(old, posn - old + 6));
            old = posn + 6;
            modified.Append(@"
		<div class=""swivelChangePin"" id=""divChangePin"" style=""display:none"">
		  <a href=""./swivel/ChangePIN.aspx?redirect=<%=OwaUrl.AuthFolder.ImplicitUrl%>logon.aspx"">Change PIN</a>
		</div>
");
            // The rest of the page after the last anchor is kept verbatim.
            modified.Append(content.Substring(old));

            // The new page goes to a .tmp file first, so the live page stays untouched until the
            // whole text has been written.
            string tempName = filename + ".tmp";

            using (StreamWriter writer = new StreamWriter(tempName))
            {
                try
                {
                    writer.Write(modified);
                }
                catch (IOException)
                {
                    DebugWrite("Error writing modified text");
                    return 4;
                }
            }

            try
            {
                // When patching again, the current patched page is moved to ".old" and the .sav
                // backup of the original is kept, replacing any ".old" left by an earlier run. On a
                // first patch, the unmodified page becomes the .sav backup.
                if (isModified)
                {
                    string oldName = filename + ".old";
                    if (File.Exists(oldName))
                    {
                        File.Delete(oldName);
                    }
                    File.Move(filename, oldName);
                }
                else
                {
                    if (File.Exists(backupName))
                    {
                        File.Delete(backupName);
                    }
                    File.Move(filename, backupName);
                }
                // The temp file takes the page's name only after the current page has been moved
                // aside; an IOException from any of the moves returns 5.
                File.Move(tempName, filename);
            }
            catch (IOException ex)
            {
                DebugWrite("Error renaming backup file: " + ex.Message);
                return 5;
            }

            // Return codes: 0 patched, 2 page missing, 3 anchor not found, 4 write failed, 5
            // backup or rename problem.
            return 0;
        }
    }
}
