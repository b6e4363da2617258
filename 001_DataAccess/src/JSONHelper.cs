/*
 * Sends a JSON request through JSONMessage and deserializes the member of the reply named after
 * the method plus "Result". One shared timeout that never drops below a floor applies to every
 * send.
 */
using System;
using System.Linq;

namespace DataAccess
{
    public class JSONHelper
    {
        /// <summary>
        /// Milliseconds, passed on to HttpWebRequest.Timeout by JSONWebClient, so 110000 is 110
        /// seconds; it is static, so all callers share it.
        /// </summary>
        static int Timeout = 110000;
        const int minTimeout = 110000;

        public static void SetTimeout(int newTimeout)
        {
            // A shorter value is raised to the floor, so SetTimeout(30000) still leaves 110000.
            Timeout = Math.Max(newTimeout, minTimeout);
        }

        /// <summary>
        /// Makes two whole attempts; a failure in sending or in parsing starts the second, whose
        /// exception propagates. Each Send can try three times on handshake errors, so one call may
        /// POST up to six times.
        /// </summary>
        public static T SendRetryRequest<T>(string uri, string method, object requestObj)
        {
            int retryCount = 2;
            int i = 0;

            while (i < retryCount)
            {
                string result;
                try
                {
                    JSONMessage req = new JSONMessage(uri, method, requestObj);
                    result = req.Send(Timeout);
                    return JsonSerializer.ParseJSON<T>(result, method + "Result");
                }
                catch (Exception)
                {
                    i++;
                    if (i == retryCount)
                    {
                        throw;
                    }
                }
            }

            return default(T);
        }

        public static T SendRequest<T>(string uri, string method, object requestObj)
        {
            JSONMessage req = new JSONMessage(uri, method, requestObj);
            return JsonSerializer.ParseJSON<T>(req.Send(Timeout), method + "Result");
        }

        public static void SendRequest(string uri, string method, object requestObj)
        {
            JSONMessage req = new JSONMessage(uri, method, requestObj);
            req.Send(Timeout);
        }
    }
}
