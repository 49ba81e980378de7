namespace com.cydalix.pinsafe
{
    /// <summary>
    /// One exchange with the authentication server. Error holds the server's error word when it
    /// refused the request, or the HTTP status of a reply it could not read, and stays null when
    /// neither happened.
    /// </summary>
    public class SwivelRequest
    {
        public string Error { get; set; }
    }
}
