using System;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Text;
using System.Xml;
using System.Xml.Linq;

namespace com.cydalix.pinsafe
{
    /// <summary>
    /// Talks to the authentication servers of a SwivelSettings over HTTP(S), at
    /// http[s]://Server:Port/Context/. The servers are taken in list order, and the next one only
    /// when one can't be reached.
    /// - SessionStart: a form post of secret and user, answered with &lt;reply&gt;&lt;session&gt;id&lt;/session&gt;&lt;/reply&gt;
    ///   or &lt;reply&gt;&lt;error&gt;WORD&lt;/error&gt;&lt;/reply&gt;.
    /// - SCImage?session=id: the session's security-string image.
    /// </summary>
    public class SwivelClient
    {
        /// <summary> The placeholder given when the server has no image. </summary>
        public static readonly Image BlankImage = new Bitmap(1, 1);

        private readonly SwivelSettings settings;

        public SwivelClient(SwivelSettings settings)
        {
            this.settings = settings;
        }

        /// <summary>
        /// Starts a session for the user and gives its id. When the server refuses, the id is empty
        /// and req.Error holds the server's error word, or the HTTP status of a reply that is not OK
        /// or not XML. Throws when no server can be reached.
        /// </summary>
        public string StartSession(SwivelRequest req, string user)
        {
            using (HttpWebResponse response = Send(server => "SessionStart",
                server => "secret=" + Uri.EscapeDataString(server.Secret ?? "") + "&user=" + Uri.EscapeDataString(user ?? "")))
            {
                XElement reply = null;
                if (response.StatusCode == HttpStatusCode.OK)
                {
                    try
                    {
                        reply = XElement.Load(response.GetResponseStream());
                    }
                    catch (XmlException)
                    {
                    }
                }
                if (reply == null)
                {
                    req.Error = "HTTP " + (int)response.StatusCode + " " + response.StatusDescription;
                    return "";
                }
                req.Error = (string)reply.Element("error");
                return (string)reply.Element("session") ?? "";
            }
        }

        /// <summary>
        /// Fetches the session's security-string image and gives the HTTP status code. Without an
        /// image it gives BlankImage. A type, when given, is passed on to the server.
        /// </summary>
        public Image GetImage(SwivelRequest req, string sessionId, string type, out int statusCode)
        {
            string query = "SCImage?session=" + Uri.EscapeDataString(sessionId ?? "")
                + (type == null ? "" : "&type=" + Uri.EscapeDataString(type));
            using (HttpWebResponse response = Send(server => query, null))
            {
                statusCode = (int)response.StatusCode;
                if (response.StatusCode != HttpStatusCode.OK)
                {
                    req.Error = "HTTP " + statusCode + " " + response.StatusDescription;
                    return BlankImage;
                }
                // The image keeps reading its stream, so the copy is not disposed here.
                var image = new MemoryStream();
                response.GetResponseStream().CopyTo(image);
                try
                {
                    return Image.FromStream(image);
                }
                catch (ArgumentException)
                {
                    return BlankImage;
                }
            }
        }

        /// <summary>
        /// Sends a request to the first server that answers, posting the form body when one is
        /// given. A server's error reply is returned like any other.
        /// </summary>
        private HttpWebResponse Send(Func<ServerSettings, string> page, Func<ServerSettings, string> formBody)
        {
            if (settings.ClientTlsVersion != SecurityProtocolType.SystemDefault)
            {
                ServicePointManager.SecurityProtocol = settings.ClientTlsVersion;
            }
            WebException unreachable = null;
            foreach (ServerSettings server in settings.Servers)
            {
                string url = (server.Ssl ? "https://" : "http://") + server.Server + ":" + server.Port + "/"
                    + (string.IsNullOrEmpty(server.Context) ? "" : server.Context.Trim('/') + "/") + page(server);
                var request = (HttpWebRequest)WebRequest.Create(url);
                switch (settings.WebProxyType)
                {
                    case SwivelSettings.WebProxyTypes.NONE:
                        request.Proxy = null;
                        break;
                    case SwivelSettings.WebProxyTypes.DEFAULT:
                        request.Proxy = WebRequest.GetSystemWebProxy();
                        break;
                    case SwivelSettings.WebProxyTypes.MANUAL:
                        request.Proxy = new WebProxy(settings.WebProxy);
                        break;
                }
                request.UserAgent = settings.UserAgent;
                foreach (var header in settings.WebHeaders)
                {
                    request.Headers[header.Key] = header.Value;
                }
                bool acceptSelfSigned = server.AcceptSelfSigned;
                request.ServerCertificateValidationCallback = (sender, certificate, chain, errors) =>
                    errors == SslPolicyErrors.None
                    || (acceptSelfSigned && errors == SslPolicyErrors.RemoteCertificateChainErrors);

                try
                {
                    if (formBody != null)
                    {
                        byte[] body = Encoding.UTF8.GetBytes(formBody(server));
                        request.Method = "POST";
                        request.ContentType = "application/x-www-form-urlencoded";
                        request.ContentLength = body.Length;
                        using (Stream stream = request.GetRequestStream())
                        {
                            stream.Write(body, 0, body.Length);
                        }
                    }
                    return (HttpWebResponse)request.GetResponse();
                }
                catch (WebException ex) when (ex.Response is HttpWebResponse)
                {
                    return (HttpWebResponse)ex.Response;
                }
                catch (WebException ex)
                {
                    Debug.WriteLine("Unable to reach " + url + ": " + ex.Message);
                    unreachable = ex;
                }
            }
            throw unreachable ?? new WebException("No authentication server is set");
        }
    }
}
