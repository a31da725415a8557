using System.Net;

namespace Common
{
    /// <summary>
    /// What one request returned. status is 0 when no reply arrived; webException and exContent
    /// are set whenever the request ended in a WebException.
    /// </summary>
    public class WebResult
    {
        public int status { get; set; }

        public string content { get; set; }

        public string exContent { get; set; }

        public WebException webException { get; set; }
    }
}
