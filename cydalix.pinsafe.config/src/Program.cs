/*
 * Configures the pages under an OWA folder's auth\swivel directory, either unattended from the
 * command line or through a settings form. Main finds the OWA folder and asks the user for one
 * when the located path does not exist. It then reads the first argument. An install action picks
 * the ChangePin page matching the Exchange OWA version in the registry, loads settings, writes
 * them into the folder's web.config and calls ConfigForm.ResetIIS. An uninstall action removes
 * those settings and restores the saved logon page. With no argument, or an unrecognised one,
 * ConfigForm opens on the chosen folder.
 */
using com.cydalix.pinsafe;
using InstallUtils;
using Microsoft.Win32;
using System;
using System.IO;
using System.Windows.Forms;

namespace cydalix.pinsafe.config
{
  static class Program
  {
    const string OWA_PATH = "FrontEnd\\HttpProxy\\owa";
    const string SWIVEL_PATH = "\\auth\\swivel\\";
    const string OWA_VERSION_1 = "15.0.516";
    const string OWA_VERSION_2 = "15.0.775";
    const string CHANGE_PIN = "ChangePin.aspx";
    const string CHANGE_PIN_1 = "ChangePin1.aspx";
    const string CHANGE_PIN_2 = "ChangePin2.aspx";
    const string WEB_CONFIG = "\\web.config";

    /// <summary>
    /// The main entry point for the application.
    /// </summary>
    [STAThread]
    static int Main(string[] args)
    {
      Application.EnableVisualStyles();
      Application.SetCompatibleTextRenderingDefault(false);
      Debug.Initialize(true, false, "");

      string owaLocation = CustomActions.GetOwaLocation();
      Debug.WriteLine("OWA location is " + owaLocation);

      // If the user cancels the dialog, owaLocation keeps the missing path and every later step
      // uses it as is.
      if (!Directory.Exists(owaLocation))
      {
        FolderBrowserDialog folderBrowser = new FolderBrowserDialog()
        {
          Description = Properties.Resources.OWA_Root
        };
        if (folderBrowser.ShowDialog() == DialogResult.OK)
        {
          owaLocation = folderBrowser.SelectedPath;
        }
      }

      bool runForm = true;
      if (args.Length > 0)
      {
        // Takes the first letter of the first argument, so "i", "-i", "/i" and "install" all
        // count. An empty first argument throws here.
        char action = char.ToLower(args[0][0]);
        if ((action == '-' || action == '/') && (args[0].Length > 1))
        {
          // "-" or "/" alone leaves the action as that sign, which matches no case and opens the
          // form.
          action = char.ToLower(args[0][1]);
        }


        // WEB_CONFIG starts with a backslash, so owaLocation is expected without a trailing one:
        // C:\owa gives C:\owa\web.config.
        string webConfig = owaLocation + WEB_CONFIG;
        string defaultLocation = SwivelSettings.DefaultConfigLocation;

        switch (action)
        {
          // Install order: the ChangePin page is chosen first. Settings then come from web.config,
          // else from the default location, else from built-in defaults, which are also written
          // back to the default location.
          case 'i':
            CheckOwaVersion(owaLocation + SWIVEL_PATH);
            SwivelSettings settings = new SwivelSettings(false);
            if (!settings.LoadSettings(webConfig))
            {
              Debug.WriteLine("Unable to load settings from web.config - checking default");
              if (!settings.LoadSettings(defaultLocation))
              {
                Debug.WriteLine("Unable to load settings from default location - using defaults");
                settings.SetDefaults();
                settings.SaveSettings(defaultLocation, true);
              }
              else
              {
                Debug.WriteLine("Loaded settings from default location");
              }
            }
            else
            {
              Debug.WriteLine("Settings loaded from web.config");
            }
            // Every install branch reaches this line, so web.config receives the settings even
            // when they were just read from it.
            settings.SaveSettings(webConfig, false);
            ConfigForm.ResetIIS(true);
            runForm = false;
            break;
          // Uninstall brings back Logon.aspx.sav as Logon.aspx, deleting the current file first
          // because File.Move does not overwrite. Without a .sav file, Logon.aspx is left
          // untouched.
          case 'u':
            SwivelSettings uninstallSettings = new SwivelSettings(false);
            uninstallSettings.RemoveSettings(webConfig);
            string originalLogon = owaLocation + "\\auth\\Logon.aspx.sav";
            if (File.Exists(originalLogon))
            {
              string logon = owaLocation + "\\auth\\Logon.aspx";
              if (File.Exists(logon))
              {
                File.Delete(logon);
              }
              File.Move(originalLogon, logon);
            }
            runForm = false;
            break;
        }
      }

      if (runForm)
      { 
        ConfigForm form = new ConfigForm();
        form.OwaLocation = owaLocation;

        Application.Run(form);
      }

      return 1;
    }

    // checks the OWA in use, and selects the ChangePin.aspx 
    // for it
    static void CheckOwaVersion(string owaLocation)
    {
      // Compares the trimmed version string exactly; "error", "unknown" and any other value fall
      // to the default, which selects the version 2 page.
      switch (GetOwaVersion())
      {
        case OWA_VERSION_1:
          SelectVersion1(owaLocation);
          break;
        case OWA_VERSION_2:
          SelectVersion2(owaLocation);
          break;
        default:
          SelectDefault(owaLocation);
          break;
      }
    }

    static string GetOwaVersion()
    {
      string version = "";
      try
      {
        // CreateSubKey opens the keys for writing and creates them when absent; any exception,
        // such as denied access, turns the result into "error".
        using (RegistryKey parent = Registry.LocalMachine.CreateSubKey(@"SOFTWARE\Microsoft\ExchangeServer\V15"))
        {
          if (parent != null)
          {
            using (RegistryKey key = parent.CreateSubKey("Setup"))
            {
              if (key != null)
              {
                object value = key.GetValue("OwaVersion");
                if (value != null)
                {
                  version = value.ToString();
                }
              }
            }
          }
        }
      }
      catch
      {
        version = "error";
      }
      if (string.IsNullOrEmpty(version))
      {
        version = "unknown";
      }
      int lastDot = version.LastIndexOf('.');
      if (lastDot > 0)
      {
        int nextDot = version.IndexOf('.');
        if (nextDot != lastDot)
        {
          int extraDot = version.IndexOf('.', nextDot + 1);
          if ((extraDot > 0) && (extraDot != lastDot))
          {
            version = version.Substring(0, lastDot);
          }
        }
      }
      return version;
    }

    /// <summary>
    /// If ChangePin1.aspx is already gone, for example after an earlier install, the existing
    /// ChangePin.aspx stays and only ChangePin2.aspx is removed.
    /// </summary>
    static void SelectVersion1(string owaLocation)
    {
      MoveFile(owaLocation, CHANGE_PIN_1, CHANGE_PIN);
      RemoveFile(owaLocation, CHANGE_PIN_2);
    }

    static void SelectVersion2(string owaLocation)
    {
      MoveFile(owaLocation, CHANGE_PIN_2, CHANGE_PIN);
      RemoveFile(owaLocation, CHANGE_PIN_1);
    }

    static void SelectDefault(string owaLocation)
    {
      SelectVersion2(owaLocation);
    }

    /// <summary>
    /// Paths are joined by plain concatenation, so owaLocation must end with a backslash, as the
    /// SWIVEL_PATH argument does. The target is deleted first because File.Move will not overwrite,
    /// and nothing happens when the source is missing.
    /// </summary>
    static void MoveFile(string owaLocation, string sourceFile, string targetFile)
    {
      sourceFile = owaLocation + sourceFile;
      targetFile = owaLocation + targetFile;
      if (File.Exists(sourceFile))
      {
        if (File.Exists(targetFile))
        {
          File.Delete(targetFile);
        }
        File.Move(sourceFile, targetFile);
      }
    }

    /// <summary>
    /// Missing files are skipped, so running the install again does not fail here.
    /// </summary>
    static void RemoveFile(string owaLocation, string unusedFile)
    {
      unusedFile = owaLocation + unusedFile;
      if (File.Exists(unusedFile))
      {
        File.Delete(unusedFile);
      }
    }
  }
}
