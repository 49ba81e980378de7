namespace com.cydalix.pinsafe
{
    /// <summary>
    /// One authentication server of a SwivelSettings server list. A new server holds the defaults.
    /// </summary>
    public class ServerSettings
    {
        public ServerSettings(SwivelSettings settings)
        {
            Server = "localhost";
            Port = 8080;
            Context = "pinsafe";
            Secret = "";
            Ssl = false;
            AcceptSelfSigned = false;
        }

        public string Server { get; set; }
        public int Port { get; set; }
        public string Context { get; set; }
        public string Secret { get; set; }
        public bool Ssl { get; set; }
        public bool AcceptSelfSigned { get; set; }
    }
}
