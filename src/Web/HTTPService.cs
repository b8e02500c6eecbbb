using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Web;

namespace ESOTradeDesktop.Web
{
	/// <summary>
	/// Performs HTTP requests
	/// </summary>
	public static class HTTPService
    {
        /// <summary>
        /// One client serves every request, and each request holds _webClientLock. Headers set on
        /// it persist into later requests until they are overwritten.
        /// </summary>
        private static WebClientEx _webClient = new WebClientEx();
        private static object _webClientLock = new object();

		/// <summary>
		/// While this is non-empty, it is trimmed and sent as a Bearer Authorization header on each
		/// request.
		/// Once it is cleared, the header is removed.
		/// </summary>
		public static string BearerToken { get; set; }

        /// <summary>
        /// Encode the specified Name Value Collection
        /// </summary>
        /// <returns>The encoded Collection</returns>
        /// <param name="data">Name Value Collection to encode</param>
        private static string NameValueCollectionToString(NameValueCollection data)
        {
            // Pairs follow AllKeys order and are URL-encoded. For example, {a="1 2", b="x&y"}
            // becomes "a=1+2&b=x%26y".
            return String.Join("&",
                               data.AllKeys.Select(x => String.Format("{0}={1}",
                                                         HttpUtility.UrlEncode(x),
                                                         HttpUtility.UrlEncode(data[x]))
                                                  ));
        }

		/// <summary>
		/// Post the specified url.
		/// </summary>
		/// <param name="uri">URI to post to</param>
        public static string Post(Uri uri)
        {
            return Post(uri, null);
        }

        /// <summary>
        /// Post the specified Url and Data collection, returning the content of the site as a string
        /// </summary>
        /// <returns>The post.</returns>
        /// <param name="uri">Url to Post to.</param>
        /// <param name="data">Post Data.</param>
        public static string Post(Uri uri, NameValueCollection data)
        {
            lock(_webClientLock)
            {
                SetCommonHeaders();
                // Content-Type is set on every call because PostJson puts a different one on the
                // same shared headers.
                SetHeader(HttpRequestHeader.ContentType, "application/x-www-form-urlencoded; charset=UTF-8");
                // Null data posts an empty body.
                var strData = data == null ? String.Empty : NameValueCollectionToString(data);
                return _webClient.UploadString(uri, strData);
            }
        }

        public static string PostJson(Uri uri, object obj)
        {
            lock (_webClientLock)
            {
                SetCommonHeaders();
                SetHeader(HttpRequestHeader.ContentType, "application/json; charset=UTF-8");
                // The serializer uses the runtime type, so members of derived types are written. A
                // null obj throws here.
                var serializer = new DataContractJsonSerializer(obj.GetType());
                string strToPost = null;
                using (var memoryStream = new MemoryStream())
                {
                    serializer.WriteObject(memoryStream, obj);
                    memoryStream.Flush();
                    // The stream must be rewound, or ReadToEnd would return an empty string.
                    memoryStream.Position = 0;
                    using (var streamReader = new StreamReader(memoryStream))
                    {
                        strToPost = streamReader.ReadToEnd();
                    }
                }

                return _webClient.UploadString(uri, strToPost);
            }
        }

        /// <summary>
        /// Download file
        /// </summary>
        /// <param name="uri">URI to download file content from. Must be a direct link</param>
        /// <returns>File content as a byte array</returns>
        public static byte[] DownloadData(Uri uri)
        {
            lock(_webClientLock)
            {
                return _webClient.DownloadData(uri);
            }
        }

        public static string Get(Uri uri)
        {
            return Get(uri, null);
        }

        /// <summary>
        /// Get the specified url.
        /// </summary>
        /// <returns>The get.</returns>
        /// <param name="uri">URL to get.</param>
        /// <param name="data">Get Data.</param>
        public static string Get(Uri uri, NameValueCollection data)
        {
            lock(_webClientLock)
            {
                SetCommonHeaders();
                // The query is appended with "?", so uri should not already carry a query.
                var strData = data == null ? String.Empty : "?" + NameValueCollectionToString(data);
                return _webClient.DownloadString(uri.AbsoluteUri + strData);
            }
        }

        /// <summary>
        /// Adds X-Requested-With and X-Prototype headers, necessary for some Post requests
        /// </summary>
        public static void SetAjaxHeader()
        {
            // These headers stay on the shared client for every later request, because nothing
            // removes them.
            SetHeader("X-Requested-With", "XMLHttpRequest");
            SetHeader("X-Prototype-Version", "1.7");
        }

        /// <summary>
        /// Set the specified header to the specified value
        /// </summary>
        /// <param name="headerName">Header name.</param>
        /// <param name="value">Value.</param>
        public static void SetHeader(string headerName, string value)
        {
            _webClient.Headers[headerName] = value;
        }

        public static void SetHeader(HttpRequestHeader headerName, string value)
        {
            _webClient.Headers[headerName] = value;
        }

        private static void SetCommonHeaders()
        {
            SetHeader(HttpRequestHeader.Accept, "text/html, application/xhtml+xml, */*");
			// This pairs with AutomaticDecompression in WebClientEx, so callers receive decoded
			// text.
			SetHeader(HttpRequestHeader.AcceptEncoding, "gzip, deflate");
			SetHeader(HttpRequestHeader.AcceptLanguage, "en-us,en");
            // The client version goes with every request made through SetCommonHeaders.
            SetHeader("ClientVersion", Constants.ClientVersion.ToString());
            if (!string.IsNullOrEmpty(BearerToken))
                SetHeader("Authorization", "Bearer " + BearerToken.Trim());
            else
                _webClient.Headers.Remove(HttpRequestHeader.Authorization);
        }
    }

    /// <summary>
    /// Extends Web client by enabling automatic decompression and keep-alive
    /// </summary>
    public class WebClientEx : WebClient
    {
        public WebClientEx() : base()
        {
            // This setting is process-wide. It stops POSTs from waiting for a 100-Continue reply
            // before sending the body.
            ServicePointManager.Expect100Continue = false;
            // Strings are uploaded and downloaded as UTF-8.
            Encoding = Encoding.UTF8;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            // Only HTTP(S) addresses work. Other schemes give null here and throw on the next
            // line.
            var result = base.GetWebRequest(address) as HttpWebRequest;
            result.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            result.KeepAlive = true;
            return result;
        }
    }
}
