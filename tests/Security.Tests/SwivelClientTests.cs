/*
 * Runs SwivelClient against AuthServer.exe, started under mono on a free loopback port with a
 * known secret and admin as arguments. Each test changes the first server entry of default
 * settings to point at that port. The tests then check session start and image fetching, the error
 * word each refusal leaves in the request, and moving on through the server list. xUnit makes a
 * new instance per test, so each test gets its own server from the constructor, and Dispose ends
 * it.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using com.cydalix.pinsafe;
using Xunit;

namespace Security.Tests
{
    /// <summary> SwivelClient against the authentication server's stand-in, started on a free port. </summary>
    public sealed class SwivelClientTests : IDisposable
    {
        private const string SECRET = "s3cret";
        private readonly int port = FreePort();
        private readonly Process server;

        public SwivelClientTests()
        {
            server = Process.Start(new ProcessStartInfo("mono",
                "\"" + Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AuthServer.exe") + "\" " + port + " " + SECRET + " admin")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Blocks until the server writes its first output line, so no test sends a request
            // before the server has got that far.
            server.StandardOutput.ReadLine();
        }

        public void Dispose()
        {
            server.Kill();
            // Waiting after Kill makes sure the process has ended before the next test starts
            // another one.
            server.WaitForExit();
        }

        /// <summary>
        /// Binding to port 0 lets the operating system pick an unused port; the listener is stopped
        /// at once so the server, or nobody for an unreachable entry, can use the number.
        /// </summary>
        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int free = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return free;
        }

        /// <summary>
        /// Only the first server entry is changed, so its host, SSL flag and other values stay at
        /// their defaults.
        /// </summary>
        private SwivelSettings Settings(string secret)
        {
            var settings = new SwivelSettings();
            ServerSettings first = settings.GetServer(0);
            first.Port = port;
            first.Secret = secret;
            return settings;
        }

        [Fact]
        public void SessionAndImageRoundTrip()
        {
            var client = new SwivelClient(Settings(SECRET));
            var req = new SwivelRequest();

            string sessionId = client.StartSession(req, "admin");

            Assert.Null(req.Error);
            Assert.NotEmpty(sessionId);
            int status;
            var image = client.GetImage(new SwivelRequest(), sessionId, null, out status);
            Assert.Equal(200, status);
            Assert.NotSame(SwivelClient.BlankImage, image);
            Assert.True(image.Width > 1);

            // An unknown session id gives status 404 and the shared BlankImage instance itself,
            // which Assert.Same checks by reference.
            Assert.Same(SwivelClient.BlankImage, client.GetImage(new SwivelRequest(), "unknown", null, out status));
            Assert.Equal(404, status);
        }

        [Fact]
        public void RefusalsGiveTheServersErrorWord()
        {
            var req = new SwivelRequest();
            // A wrong secret and an unknown user both give an empty session id, with the reason
            // left in req.Error.
            Assert.Equal("", new SwivelClient(Settings("wrong")).StartSession(req, "admin"));
            Assert.Equal("AGENT_ERROR_UNAUTHORIZED", req.Error);

            req = new SwivelRequest();
            Assert.Equal("", new SwivelClient(Settings(SECRET)).StartSession(req, "nobody"));
            Assert.Equal("USER_UNKNOWN", req.Error);

            // Through the stand-in as a proxy, a host it doesn't serve gets its "400 Invalid host" page.
            SwivelSettings proxied = Settings(SECRET);
            // The manual proxy is the local server itself, so the request for the other host name
            // reaches it and gets its 400 reply.
            proxied.WebProxyType = SwivelSettings.WebProxyTypes.MANUAL;
            proxied.WebProxy = "http://localhost:" + port;
            proxied.GetServer(0).Server = "auth.example.org";
            req = new SwivelRequest();
            Assert.Equal("", new SwivelClient(proxied).StartSession(req, "admin"));
            Assert.StartsWith("HTTP 400", req.Error);
        }

        [Fact]
        public void AnUnreachableServerIsPassedForTheNextOrThrows()
        {
            SwivelSettings settings = Settings(SECRET);
            // A freshly freed port has no listener, so connecting fails; inserting this entry
            // first makes the client try it before the working server.
            var dead = new ServerSettings(settings) { Server = "127.0.0.1", Port = FreePort() };
            settings.Servers.Insert(0, dead);

            Assert.NotEmpty(new SwivelClient(settings).StartSession(new SwivelRequest(), "admin"));

            // Removing index 1 drops the working server and leaves only the unreachable entry, so
            // the failure reaches the caller as a WebException.
            settings.Servers.RemoveAt(1);
            Assert.Throws<WebException>(() => new SwivelClient(settings).StartSession(new SwivelRequest(), "admin"));
        }
    }
}
