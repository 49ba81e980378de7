using System;
using System.IO;

namespace com.cydalix.pinsafe
{
    /// <summary>
    /// The add-on's log. While enabled, each line is appended with a time stamp to PINsafe.log in
    /// Location. An empty location means a PINsafe folder under the temporary folder.
    /// </summary>
    public static class Debug
    {
        private const string LOG_FILENAME = "PINsafe.log";
        private static readonly object logLock = new object();

        public static bool Enabled { get; private set; }
        public static bool Verbose { get; private set; }
        public static string Location { get; private set; } = "";

        public static void Initialize(bool enabled, bool verbose, string location)
        {
            if (string.IsNullOrEmpty(location))
            {
                location = Path.Combine(Path.GetTempPath(), "PINsafe");
            }
            Location = location;
            Enabled = enabled;
            // Verbose logging only counts while logging is on.
            Verbose = enabled && verbose;
        }

        public static void WriteLine(string text)
        {
            if (!Enabled)
            {
                return;
            }
            // A log that cannot be written never stops the caller.
            try
            {
                lock (logLock)
                {
                    Directory.CreateDirectory(Location);
                    File.AppendAllText(Path.Combine(Location, LOG_FILENAME),
                        DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss ") + text + Environment.NewLine);
                }
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }
    }
}
