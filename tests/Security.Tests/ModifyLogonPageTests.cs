/*
 * Checks how the installer patches OWA's logon page. Patch writes a page holding every anchor and
 * runs the ModifyLogon action with OWAFolder pointing at the sample folder. The tests then check
 * the inserted text and its order, the .sav backup of the original, and the return codes of
 * ModifyLogonPage when the page, an anchor or the backup is missing. UninstallFilter's tests in
 * the other classes reuse Patch and LogonPage.
 */
using System.Collections.Generic;
using System.IO;
using InstallUtils;
using Microsoft.Deployment.WindowsInstaller;
using Xunit;

namespace Security.Tests
{
    /// <summary> Patching OWA's logon page (ModifyLogonPage, the ModifyLogon action) and putting it back. </summary>
    public class ModifyLogonPageTests
    {
        /// <summary> A logon page holding every anchor that ModifyLogonPage looks for. </summary>
        public const string LogonPage = "<%@ Page language=\"c#\" Inherits=\"Microsoft.Exchange.HttpProxy.Logon\" %>\n"
            + "<%@ Import namespace=\"Microsoft.Exchange.Clients\"%>\n<!DOCTYPE html>\n<html>\n<head>\n<title>Outlook</title>\n</head>\n"
            + "<body class=\"signInBg\">\n<form action=\"/owa/auth.owa\" method=\"POST\">\n"
            + "<div><input id=\"username\" name=\"username\" type=\"text\"></div>\n"
            + "<div class=\"showPasswordCheck\" id=\"showPasswordCheck\"><input type=\"checkbox\"></div>\n"
            + "<div class=\"signInEnter\"><input type=\"submit\" value=\"sign in\"></div>\n</form>\n</body>\n</html>\n";

        /// <summary> Writes the page into the sample folder and patches it as the ModifyLogon action does. </summary>
        public static string Patch(SampleOwa owa)
        {
            // The page is written with "\n" line ends. The expected patched text further down uses
            // "\r\n", which is the line end of the inserted lines.
            owa.Write(@"auth/Logon.aspx", LogonPage);
            var log = new StringWriter();
            // The folder reaches the action only through CustomActionData, as "OWAFolder=<path>".
            Assert.Equal(ActionResult.Success, CustomActions.ModifyLogon(new Session("OWAFolder=" + owa.Owa, log)));
            return File.ReadAllText(Path.Combine(owa.Owa, "auth", "Logon.aspx"));
        }

        /// <summary>
        /// Each part is searched from one past the start of the previous match. IndexOf gives -1
        /// for a missing part, which fails the next &gt; position check. Only start positions must
        /// rise, so a part may begin inside the text of the part before it. Example: in "abcb", the
        /// parts "b", "c", "b" match at 1, 2 and 3, while "c", "a" fails because "a" is not found
        /// after index 2.
        /// </summary>
        private static void AssertInOrder(string text, params string[] parts)
        {
            int position = -1;
            foreach (string part in parts)
            {
                int next = text.IndexOf(part, position + 1);
                Assert.True(next > position, "\"" + part + "\" missing or out of order");
                position = next;
            }
        }

        [Fact]
        public void ModifyLogonPatchesEveryAnchorAndKeepsTheOriginal()
        {
            using (var owa = new SampleOwa())
            {
                string patched = Patch(owa);

                AssertInOrder(patched,
                    "<%@ Import namespace=\"com.cydalix.pinsafe\"%>\r\n<%@ Import namespace=\"Microsoft.Exchange.Clients\"%>",
                    "<script type=\"text/javascript\" src=\"./swivel/pinsafe.js\"></script>\r\n</head>",
                    "<body onload=\"CheckClient();\" class=\"signInBg\">",
                    "<form action=\"SwivelLogon.aspx\" method=\"POST\">",
                    "<input id=\"username\" name=\"username\" type=\"text\" onblur=\"CheckUser();\">",
                    "<input type=\"checkbox\"></div>", "<span id=\"spnOTC\"",
                    "<input type=\"submit\" value=\"sign in\"></div>", "<div class=\"swivelChangePin\"", "</form>");
                // The untouched original is kept as Logon.aspx.sav.
                Assert.Equal(LogonPage, File.ReadAllText(Path.Combine(owa.Owa, "auth", "Logon.aspx.sav")));
            }
        }

        [Fact]
        public void AMissingAnchorOrPageFails()
        {
            using (var owa = new SampleOwa())
            {
                var log = new List<string>();
                // No Logon.aspx exists yet, which gives 2.
                Assert.Equal(2, CustomActions.ModifyLogonPage(owa.Owa, log.Add));

                string page = LogonPage.Replace("</head>", "");
                owa.Write(@"auth/Logon.aspx", page);
                // A page missing an anchor gives 3 and a logged message naming the anchor, and the
                // page is left exactly as it was.
                Assert.Equal(3, CustomActions.ModifyLogonPage(owa.Owa, log.Add));
                Assert.Contains("Unable to find expected text: \"</head>\"", log);
                Assert.Equal(page, File.ReadAllText(Path.Combine(owa.Owa, "auth", "Logon.aspx")));

                owa.Write(@"auth/Logon.aspx", LogonPage.Replace("<html>", ""));
                Assert.Equal(3, CustomActions.ModifyLogonPage(owa.Owa, log.Add));
                // The anchor searched for is "<html" without the closing bracket, as the logged
                // message shows.
                Assert.Contains("Unable to find expected text: \"<html\"", log);
            }
        }

        [Fact]
        public void APatchedPageIsPatchedAgainFromItsBackupOnly()
        {
            using (var owa = new SampleOwa())
            {
                string patched = Patch(owa);

                // A second run returns 0 and yields the same text as the first, so the page is
                // patched again from the .sav backup and not from the already patched page.
                Assert.Equal(0, CustomActions.ModifyLogonPage(owa.Owa, s => { }));
                Assert.Equal(patched, File.ReadAllText(Path.Combine(owa.Owa, "auth", "Logon.aspx")));
                // A third run replaces the ".old" page that the second one left.
                Assert.Equal(0, CustomActions.ModifyLogonPage(owa.Owa, s => { }));
                Assert.Equal(patched, File.ReadAllText(Path.Combine(owa.Owa, "auth", "Logon.aspx")));
                // No Logon.aspx.tmp is left behind after a run.
                Assert.False(File.Exists(Path.Combine(owa.Owa, "auth", "Logon.aspx.tmp")));

                File.Delete(Path.Combine(owa.Owa, "auth", "Logon.aspx.sav"));
                // A patched page with no .sav backup gives 5.
                Assert.Equal(5, CustomActions.ModifyLogonPage(owa.Owa, s => { }));
            }
        }
    }
}
