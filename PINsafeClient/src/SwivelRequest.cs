namespace com.cydalix.pinsafe
{
    /// <summary>
    /// One exchange with the authentication server. Error holds the server's error word when it
    /// refused the request, and stays null when it did not.
    /// </summary>
    public class SwivelRequest
    {
        public string Error { get; set; }
    }
}
