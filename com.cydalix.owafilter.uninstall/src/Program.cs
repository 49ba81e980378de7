/*
 * Command-line uninstaller that, once the user types "yes", stops IIS, deletes the filter's
 * assemblies and web pages, restores the saved logon page, edits web.config and deletes its own
 * configuration tools before starting IIS again. Every path is relative to the working directory:
 * bin, auth and web.config are looked up in its parent, and the tool files in the directory
 * itself. Missing files or folders only print warnings, so a partial run can simply be repeated.
 */
using System;
using System.IO;
using System.Diagnostics;
using com.cydalix.pinsafe;

namespace com.cydalix.owafilter.uninstall
{
    public class Program
    {
        private static void Main(string[] args)
        {
            Console.WriteLine("====================================================");
            Console.WriteLine("==== THIS WILL DELETE ALL SWIVEL FILES FROM OWA ====");
            Console.WriteLine("====================================================");
            Console.WriteLine("\nPlease type \"yes\" and press enter to confirm:");

            // ReadLine returns null at end of input; null or empty input exits before anything is
            // changed.
            string line = Console.ReadLine();
            if (string.IsNullOrEmpty(line))
                return;

            // Trimming and lower-casing accept " YES " but reject shorter answers such as "y".
            line = line.Trim().ToLower();
            if (!"yes".Equals(line))
                return;

            Console.WriteLine("\nOK, you asked for it! Deleting the Swivel OWA filter...");

            // All file and web.config changes happen between this stop and the restart at the end.
            StopIis();

            //Delete the binaries
            DeleteBinaries();

            //Delete the web files
            DeleteWebFiles();

            Console.WriteLine("\nDo you want to remove all Swivel configuration settings (y/N)?");
            line = Console.ReadLine();
            // Only the first character is checked, so "Yes" or "y" removes settings while empty or
            // null input means no; IsNullOrEmpty short-circuits before line[0] is read.
            bool removeConfig = !String.IsNullOrEmpty(line) && 'y' == Char.ToLower(line[0]);
            UpdateWebConfig(removeConfig);

            //Delete the config files
            DeleteConfigFiles();

            StartIis();

            Console.WriteLine("\n\nOK, done: all you need to do is to remove the PINsafeConfig folder and its remaining contents");
        }


        private static void StopIis()
        {
            // Process.Start can return null when no new process is started; waiting for exit keeps
            // deletion from starting before the stop command finishes.
            Process proc = Process.Start("iisreset", "/stop");
            if (proc != null)
            {
                Console.WriteLine("\nStopping IIS....");
                proc.WaitForExit();
            }
            else
                Console.WriteLine("\nWarning: unable to stop IIS");
        }

        private static void StartIis()
        {
            Process proc = Process.Start("iisreset", "/start");
            if (proc != null)
            {
                Console.WriteLine("\nRestarting IIS....");
                proc.WaitForExit();
            }
            else
                Console.WriteLine("\nWarning: unable to start IIS");
        }


        private static void DeleteBinaries()
        {
            // Resolved against the working directory, so the program must run from a folder that
            // sits beside bin.
            DirectoryInfo folder = new DirectoryInfo("..\\bin");
            if (folder.Exists)
            {
                DeleteFile(folder, "PINsafeLogin.dll");
                DeleteFile(folder, "PINsafeOWAFilter.dll");
                DeleteFile(folder, "PINsafeClient.dll");
            }
            else
                Console.WriteLine("\nError: unable to locate the bin folder");
        }


        private static void DeleteWebFiles()
        {
            DirectoryInfo folder = new DirectoryInfo("..\\auth");
            if (folder.Exists)
            {
                DeleteFile(folder, "PINsafeLogon.aspx");

                // Built from the same relative base as folder, so both depend on the same working
                // directory.
                DirectoryInfo subFolder = new DirectoryInfo("..\\auth\\swivel");
                if (subFolder.Exists)
                {
                    DeleteFile(subFolder, "ChangePin1.aspx");
                    DeleteFile(subFolder, "ChangePin2.aspx");
                    DeleteFile(subFolder, "CheckClient.aspx");
                    DeleteFile(subFolder, "CheckUser.aspx");
                    DeleteFile(subFolder, "pinpadBlank.png");
                    DeleteFile(subFolder, "pinpadClear.png");
                    DeleteFile(subFolder, "pinpadNext.png");
                    DeleteFile(subFolder, "pinpadPrev.png");
                    DeleteFile(subFolder, "pinpadRefresh.png");
                    DeleteFile(subFolder, "pinsafe.css");
                    DeleteFile(subFolder, "pinsafe.js");
                    DeleteFile(subFolder, "pinsafe_cp.js");
                    DeleteFile(subFolder, "SCImage.aspx");
                    DeleteFile(subFolder, "SCPinpad.aspx");
                    DeleteFile(subFolder, "SessionStart.aspx");
                    DeleteFile(subFolder, "turingBlank.jpg");
                    // The logon page is restored only when the swivel subfolder exists; otherwise
                    // the current Logon.aspx stays as it is.
                    ReplaceFile(folder, "Logon.aspx", "Logon.aspx.sav");
                }
                else
                    Console.WriteLine("\nError: unable to locate the auth folder");
            }
            else
                Console.WriteLine("\nError: unable to locate the auth folder");
        }

        private static void DeleteConfigFiles()
        {
            // "." deletes files next to the running program, including the configuration tool.
            DirectoryInfo folder = new DirectoryInfo(".");
            DeleteFile(folder, "ModifyLogon.exe");
            DeleteFile(folder, "PINsafeConfig.exe");
            DeleteFile(folder, "PINsafeConfig.exe.config");
            DeleteFile(folder, "Swivel.logo.ico");
        }

        private static void DeleteFile(DirectoryInfo folder, String filename)
        {
            // A missing file is reported and skipped rather than thrown, keeping later deletions
            // going.
            FileInfo file = new FileInfo(Path.Combine(folder.FullName, filename));
            if (file.Exists)
            {
                file.Delete();
                Console.WriteLine("File: " + filename + " deleted");
            }
            else
                Console.WriteLine("\nWarning: file " + filename + " not found");
        }

        private static void ReplaceFile(DirectoryInfo folder, string oldFileName, string newFileName)
        {
            string newPath = Path.Combine(folder.FullName, newFileName);
            string oldPath = Path.Combine(folder.FullName, oldFileName);

            // Four cases: backup and current both present, the backup overwrites the current file;
            // backup only, it is moved into place; current only, nothing changes; neither, a
            // warning is printed.
            if (File.Exists(newPath))
            {
                if (File.Exists(oldPath))
                {
                    // A null backup path means the replaced Logon.aspx content is not kept
                    // anywhere, and the .sav file no longer exists afterwards.
                    File.Replace(newPath, oldPath, null);
                    Console.WriteLine("Original " + oldFileName + " file restored");
                }
                else
                {
                    File.Move(newPath, oldPath);
                    Console.WriteLine(oldFileName + " not found. Restored from " + newFileName);
                }
            }
            else
            {
                if (File.Exists(oldPath))
                {
                    Console.WriteLine("Backup file " + newFileName + " not found. Current file " + oldFileName + " not changed");
                }
                else
                {
                    Console.WriteLine("Warning: neither " + oldFileName + " nor " + newFileName + " found.");
                }
            }
        }

        private static void UpdateWebConfig(bool removeConfig)
        {
            // web.config is looked for in the parent of the working directory, the same base used
            // for bin and auth.
            FileInfo file = new FileInfo(Path.Combine(new DirectoryInfo("..").FullName, "web.config"));
            if (file.Exists)
            {
                SwivelSettings settings = new SwivelSettings(false);
                // The flag is passed straight through; the message printed afterwards differs only
                // by whether settings were removed along with the filter.
                settings.RemoveConfig(file.FullName, removeConfig);
                if (removeConfig)
                    Console.WriteLine("Filter and settings removed from web.config");
                else
                    Console.WriteLine("Filter removed from web.config");
            }
            else
                Console.WriteLine("\nWarning: web.config not found.");
        }
    }
}
