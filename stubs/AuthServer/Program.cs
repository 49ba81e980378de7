// Stand-in for the authentication server that SwivelClient talks to. It listens on this machine
// alone, for requests to 127.0.0.1 or localhost on the port given, knows one agent secret and the
// user names given, and answers:
// - POST .../SessionStart (secret, user): a fresh session id for a known user and the right
//   secret; AGENT_ERROR_UNAUTHORIZED for a wrong secret; USER_UNKNOWN for any other user.
// - GET .../SCImage?session=id: a PNG of a random security string drawn for a session it started;
//   404 for any other.
// Usage: AuthServer.exe port secret user [user ...]
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Web;

namespace AuthServer
{
    public static class Program
    {
        private static readonly ConcurrentDictionary<string, string> sessions = new ConcurrentDictionary<string, string>();
        private static readonly Random random = new Random();

        public static int Main(string[] args)
        {
            if (args.Length < 3)
            {
                Console.WriteLine("Usage: AuthServer.exe port secret user [user ...]");
                return 2;
            }
            string secret = args[1];
            var users = new HashSet<string>(args.Skip(2), StringComparer.OrdinalIgnoreCase);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + int.Parse(args[0]) + "/");
            listener.Prefixes.Add("http://localhost:" + int.Parse(args[0]) + "/");
            listener.Start();
            Console.WriteLine("Listening on http://localhost:" + args[0] + "/");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Answer(context, secret, users);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }
                context.Response.Close();
            }
        }

        private static void Answer(HttpListenerContext context, string secret, HashSet<string> users)
        {
            string path = context.Request.Url.AbsolutePath;
            HttpListenerResponse response = context.Response;
            if (path.EndsWith("/SessionStart") && context.Request.HttpMethod == "POST")
            {
                NameValueCollection form;
                using (var reader = new StreamReader(context.Request.InputStream))
                {
                    form = HttpUtility.ParseQueryString(reader.ReadToEnd());
                }
                string reply;
                if (form["secret"] != secret)
                {
                    reply = "<error>AGENT_ERROR_UNAUTHORIZED</error>";
                }
                else if (form["user"] == null || !users.Contains(form["user"]))
                {
                    reply = "<error>USER_UNKNOWN</error>";
                }
                else
                {
                    string id = Guid.NewGuid().ToString("N");
                    sessions[id] = RandomString();
                    reply = "<session>" + SecurityElement.Escape(id) + "</session>";
                }
                Console.WriteLine("SessionStart " + form["user"] + ": " + reply);
                byte[] body = Encoding.UTF8.GetBytes("<reply>" + reply + "</reply>");
                response.ContentType = "text/xml";
                response.OutputStream.Write(body, 0, body.Length);
            }
            else if (path.EndsWith("/SCImage") && sessions.TryGetValue(context.Request.QueryString["session"] ?? "", out string text))
            {
                response.ContentType = "image/png";
                using (var image = new Bitmap(200, 40))
                using (Graphics graphics = Graphics.FromImage(image))
                using (var font = new Font(FontFamily.GenericSansSerif, 18))
                using (var png = new MemoryStream())
                {
                    graphics.Clear(Color.White);
                    graphics.DrawString(text, font, Brushes.Black, 10, 5);
                    image.Save(png, ImageFormat.Png);
                    png.WriteTo(response.OutputStream);
                }
            }
            else
            {
                response.StatusCode = 404;
            }
        }

        private static string RandomString()
        {
            var text = new StringBuilder();
            lock (random)
            {
                for (int i = 0; i < 10; i++)
                {
                    text.Append((char)random.Next('0', '9' + 1));
                }
            }
            return text.ToString();
        }
    }
}
