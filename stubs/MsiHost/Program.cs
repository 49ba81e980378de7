// Stand-in for Windows Installer's part in running custom actions: loads InstallUtils, calls the
// [CustomAction] method named on the command line with a Session that holds the CustomActionData
// given after it and logs to the console, and prints the ActionResult.
// Usage: MsiHost.exe ActionName ["Key=Value;Key=Value"]
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Deployment.WindowsInstaller;

namespace MsiHost
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            if (args.Length == 0)
            {
                Console.WriteLine("Usage: MsiHost.exe ActionName [\"Key=Value;Key=Value\"]");
                return 2;
            }
            MethodInfo action = typeof(InstallUtils.CustomActions).Assembly.GetTypes()
                .SelectMany(t => t.GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => m.Name == args[0] && m.IsDefined(typeof(CustomActionAttribute), false));
            if (action == null)
            {
                Console.WriteLine("No custom action named " + args[0]);
                return 2;
            }
            var session = new Session(args.Length > 1 ? args[1] : "", Console.Out);
            var result = (ActionResult)action.Invoke(null, new object[] { session });
            Console.WriteLine(args[0] + ": " + result);
            return result == ActionResult.Success ? 0 : 1;
        }
    }
}
