/*
 * Follows the same pattern as OptimusClient for the PFM service: a transport-secured basic HTTP
 * channel is built and opened in the constructor and closed by Dispose. The address is
 * SettingsManager.SetUrlPath with PfmService.svc appended directly, so SetUrlPath must end with
 * its own separator.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace DataAccess
{
    public class PfmClient : IDisposable
    {
        public PfmServiceClient channel { get; private set; }

        public PfmClient()
        {
            // Replies may reach 67108864 bytes (64 MiB), but any single string element is still
            // limited to 5242880 bytes. All three timeouts are one minute.
            BasicHttpBinding bind = new BasicHttpBinding()
            {
                Name = "basicHttpBinding",
                MaxReceivedMessageSize = 67108864,
                Security = new BasicHttpSecurity()
                {
                    Mode = BasicHttpSecurityMode.Transport,
                    Transport = new HttpTransportSecurity()
                    {
                        ClientCredentialType = HttpClientCredentialType.None,
                        ProxyCredentialType = HttpProxyCredentialType.None
                    }
                },
                ReaderQuotas = new System.Xml.XmlDictionaryReaderQuotas() { MaxArrayLength = 2147483646, MaxStringContentLength = 5242880 },
                SendTimeout = new TimeSpan(0,1,0),
                OpenTimeout = new TimeSpan(0,1,0),
                ReceiveTimeout = new TimeSpan(0,1,0)
            };

            EndpointAddress address = new EndpointAddress(SettingsManager.SetUrlPath + "PfmService.svc");

            channel = new PfmServiceClient(bind, address);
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
