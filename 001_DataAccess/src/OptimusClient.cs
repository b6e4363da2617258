/*
 * Opens a WCF channel to the Optimus service over HTTPS with no client or proxy credentials and
 * exposes it as channel until Dispose closes it. The constructor reads
 * SettingsManager.OptimusAddress and opens the channel at once, so a bad address or an unreachable
 * host fails during construction.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace DataAccess
{
    public class OptimusClient : IDisposable
    {
        public OptimusServiceClient channel { get; private set; }

        public OptimusClient()
        {
            // Send, open and receive timeouts are 10 seconds each. Replies are capped at 5242880
            // bytes (5 MiB), which is the same limit set for a single string's content.
            BasicHttpBinding bind = new BasicHttpBinding
            {
                Name = "basicHttpBinding",
                MaxReceivedMessageSize = 5242880,
                Security = new BasicHttpSecurity()
                {
                    Mode = BasicHttpSecurityMode.Transport,
                    Transport = new HttpTransportSecurity()
                    {
                        ClientCredentialType = HttpClientCredentialType.None,
                        ProxyCredentialType = HttpProxyCredentialType.None
                    }
                },
                ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas { MaxArrayLength = 2147483646, MaxStringContentLength = 5242880 },
                SendTimeout = new TimeSpan(0,0,10),
                OpenTimeout = new TimeSpan(0,0,10),
                ReceiveTimeout = new TimeSpan(0,0,10)
            };

            EndpointAddress address = new EndpointAddress(SettingsManager.OptimusAddress);

            channel = new OptimusServiceClient(bind, address);
            channel.Open();
        }

        public void Dispose()
        {
            if (channel != null)
            {
                channel.Close();
            }

        }
    }
}
