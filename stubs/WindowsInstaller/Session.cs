// Stand-in for Windows Installer's custom-action types (Microsoft.Deployment.WindowsInstaller).
// The real assembly talks to the installer through msi.dll, which these machines lack. Only the
// members that InstallUtils calls are here: a Session that logs to a writer and carries the
// CustomActionData it was made with.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.Deployment.WindowsInstaller
{
    public enum ActionResult
    {
        Success,
        Failure
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class CustomActionAttribute : Attribute
    {
    }

    /// <summary> Installer data for a deferred action, given as "Key=Value;Key=Value". </summary>
    public class CustomActionData
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        public CustomActionData(string data)
        {
            foreach (string pair in (data ?? "").Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int equals = pair.IndexOf('=');
                if (equals > 0)
                {
                    values[pair.Substring(0, equals)] = pair.Substring(equals + 1);
                }
            }
        }

        /// <summary> A key the data does not hold gives null. </summary>
        public string this[string key]
        {
            get
            {
                string value;
                return values.TryGetValue(key, out value) ? value : null;
            }
        }
    }

    public class Session
    {
        private readonly TextWriter log;

        public Session(string customActionData, TextWriter log)
        {
            CustomActionData = new CustomActionData(customActionData);
            this.log = log;
        }

        public CustomActionData CustomActionData { get; private set; }

        public void Log(string msg)
        {
            log.WriteLine(msg);
        }
    }
}
