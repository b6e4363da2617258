/*
 * Posts a serialized object as UTF-8 JSON to the base URI joined with the method name. It uses a
 * WebClient subclass that sets a timeout and response decompression on each request. A failed post
 * is retried only when the exception, or one of its inner exceptions, reports an authentication or
 * decryption failure; at most three posts are made.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Net;

namespace DataAccess
{
    public class JSONWebClient : WebClient
    {
        /// <summary>
        /// Milliseconds, as HttpWebRequest.Timeout expects.
        /// </summary>
        public int Timeout { get; private set; }

        public JSONWebClient(int timeout)
        {
            Timeout = timeout;
        }

        protected override WebRequest GetWebRequest(Uri address)
        {
            var request = base.GetWebRequest(address) as HttpWebRequest;
            // Why is this needed to fix BouncyCastle IOException
            // The authentication or decryption has failed
            request.AutomaticDecompression = DecompressionMethods.GZip | DecompressionMethods.Deflate;
            request.Timeout = this.Timeout;

            return request;
        }
    }

    public class JSONMessage
    {
        string baseUri;
        string methodName;
        string requestJson;

        public JSONMessage(string uri, string method, object obj)
        {
            baseUri = uri;
            methodName = method;
            // Serialized once here, so changes made to obj after construction are not sent.
            requestJson = JsonSerializer.Serialize(obj);
        }

        public override string ToString()
        {
            return string.Format("URI: {0}; Method: {1}; Json: {2}", baseUri, methodName, requestJson);
        }

        public string Send(int timeout)
        {
            using (var client = BuildClient(timeout))
            {
                int count = 0;
                int maxCount = 3;

                while (count < maxCount)
                {
                    try
                    {
                        // The URI is plain concatenation, so baseUri must end where the method
                        // name should begin, e.g. a trailing slash.
                        var result = client.UploadString(baseUri + methodName, "POST", requestJson);
                        return result;
                    }
                    catch (Exception e)
                    {
                        // Walks the exception and its inner exceptions; a matching message counts
                        // one attempt and stops with e non-null, otherwise e ends up null.
                        for (; e != null; e = e.InnerException)
                        {
                            if (e.Message.Contains("The authentication or decryption has failed"))
                            {
                                count++;
                                break;
                            }
                        }

                        // We do not want to retry for any other reason, rethrow the error or if
                        // we are to the point of no more retries, throw the error.
                        if (e == null || count == maxCount)
                        {
                            // A bare throw rethrows the caught outer exception, not the inner one
                            // e was moved to. Example: three handshake failures raise count to 3,
                            // and the third exception is thrown.
                            throw;
                        }
                    }
                }
                return string.Empty;
            }            
        }

        public JSONWebClient BuildClient(int timeout)
        {
            JSONWebClient client = new JSONWebClient(timeout);
            client.Headers.Add("Content-type: text/json");
            client.Headers.Add("Accept: text/json");
            client.Encoding = Encoding.UTF8;
            client.Headers.Add("Accept-Encoding: gzip, deflate");
            client.UseDefaultCredentials = true;
            return client;
        }
    }
}
