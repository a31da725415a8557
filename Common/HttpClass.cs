/*
 * Sends one HTTP request per call through the proxy given at construction and packs the outcome
 * into a WebResult. The three public methods only choose the verb and content type. Request then
 * writes the UTF-8 body if there is one and reads the response. On a WebException it records the
 * exception and, when the server did answer, reads that error response through the same Read
 * helper.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace Common
{
    /// <summary>
    /// Sends requests through HttpWebRequest. A reply with an error status still gives its status
    /// and body; a request that got no reply gives status 0, an empty body and the WebException.
    /// </summary>
    public class HttpClass
    {
        /// <summary>
        /// The proxy every request goes through; null sends them directly.
        /// </summary>
        private IWebProxy proxy;

        public HttpClass(IWebProxy proxy)
        {
            this.proxy = proxy;
        }

        public WebResult Request_Json(string url, string body, Dictionary<string, string> headers = null)
        {
            return Request(url, "POST", "application/json;charset=UTF-8", body, headers);
        }

        public WebResult Request_Post_String(string url, string body, Dictionary<string, string> headers)
        {
            return Request(url, "POST", "application/x-www-form-urlencoded", body, headers);
        }

        public WebResult Request_Get(string url, Dictionary<string, string> headers = null)
        {
            return Request(url, "GET", null, null, headers);
        }

        private WebResult Request(string url, string method, string contentType, string body, Dictionary<string, string> headers)
        {
            // content starts empty, so a request that fails without a reply returns "" rather than
            // null to callers that parse or search it.
            WebResult result = new WebResult() { content = "" };
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
            request.Method = method;
            request.Proxy = proxy;
            if (headers != null)
            {
                foreach (KeyValuePair<string, string> header in headers)
                {
                    // Headers are added before the try, so an exception from adding one reaches
                    // the caller instead of becoming a WebResult.
                    request.Headers.Add(header.Key, header.Value);
                }
            }
            try
            {
                // A null body sends nothing and leaves ContentType unset, which is how Request_Get
                // issues a plain GET. An empty string still opens the stream and writes zero bytes
                // with the content type.
                if (body != null)
                {
                    byte[] data = Encoding.UTF8.GetBytes(body);
                    request.ContentType = contentType;
                    using (Stream stream = request.GetRequestStream())
                    {
                        stream.Write(data, 0, data.Length);
                    }
                }
                using (HttpWebResponse response = (HttpWebResponse)request.GetResponse())
                {
                    Read(response, result);
                }
            }
            catch (WebException e)
            {
                result.webException = e;
                result.exContent = e.Message;
                // e.Response is non-null when the server replied with an error status such as 404
                // or 500, so status and body come from it. Timeouts and connection failures leave
                // status 0.
                if (e.Response != null)
                {
                    using (HttpWebResponse response = (HttpWebResponse)e.Response)
                    {
                        Read(response, result);
                    }
                }
            }
            return result;
        }

        private static void Read(HttpWebResponse response, WebResult result)
        {
            result.status = (int)response.StatusCode;
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                result.content = reader.ReadToEnd();
            }
        }
    }
}
