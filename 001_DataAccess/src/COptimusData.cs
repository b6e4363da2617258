/*
 * Builds requests for the Optimus client-endpoint and product-instance lookups and parses their
 * replies. The Build methods reset and refill m_strRQ, and either XmlRequest or XmlRequestInstance
 * wraps it in a request element. The two response constructors, told apart only by the extra bool
 * parameter, fill either the endpoint properties or instanceID.
 */
using DeviceBanking.DTO;

namespace DataAccess
{
    /// <summary>
    /// OptimusClient 
    /// </summary>
    public class COptimusData : CFramework
    {
        private string m_strRQ;

        public string theEndpoint
        {
            get; set;
        }

        public string theEndpointIP
        {
            get; set;
        }

        public long instanceID
        {
            get; set;
        }

        /// <summary>
        /// Empty contstructor
        /// </summary>
        public COptimusData() { }

        /// <summary>
        /// Constructor for endpoint URI
        /// </summary>
        public COptimusData(string XmlResponse)
        {
            // Both response constructors store getXmlRQ's return value in m_strRQ, so after
            // parsing that field no longer holds a built request.
            m_strRQ = getXmlRQ(XmlResponse, "<OPTIMUS_CLIENT_ENDPOINT_RS>");

            if (xmlExists("<CLIENT_ENDPOINTS>"))
            {
                getXmlRQ(XmlResponse, "<CLIENT_ENDPOINTS>");

                theEndpoint = readXml("<ADDRESS_TX>");
                // theEndpointIP is read from the text that xmlMovePast returns for the first
                // <ADDRESS_TX>, not from the current section, so it can come from a later
                // <ADDRESS_TX> than theEndpoint.
                string section = xmlMovePast("<ADDRESS_TX>");
                theEndpointIP = getXml(section, "<ADDRESS_TX>");
            }

        }
        /// <summary>
        /// Constructor for instance ID
        /// </summary>
        public COptimusData(string XmlResponse, bool diaf)
        {
            m_strRQ = getXmlRQ(XmlResponse, "<OPTIMUS_PROD_INSTANCE_RS>");
            instanceID = readXmlLong("<PRODUCT_INSTANCE_ID>");
        }

        public string XmlRequest()
        {
            return "<OPTIMUS_CLIENT_ENDPOINT_RQ>" + m_strRQ + "</OPTIMUS_CLIENT_ENDPOINT_RQ>";
        }

        public string XmlRequestInstance()
        {
            return "<OPTIMUS_PROD_INSTANCE_RQ>" + m_strRQ + "</OPTIMUS_PROD_INSTANCE_RQ>";
        }

        public void BuildGetInstanceIDRequest(long AppID, long VersionID, long BankID)
        {
            // Starting from an empty string keeps a second Build call from appending to the first
            // one's body.
            m_strRQ = "";
            m_strRQ += addToken("<ACTION>", "N");
            m_strRQ += addToken("<PRODUCT_VERSION_ID>", VersionID.ToString());
            m_strRQ += addToken("<CUSTOMER_ID>", BankID.ToString());
        }

        public void BuildGetConfigRequeset(long ProductInstanceId)
        {
            m_strRQ = "";
            m_strRQ += addToken("<ACTION>", "Find");
            m_strRQ += addToken("<PRODUCT_INSTANCE_ID>", ProductInstanceId.ToString());
        }
    }
}
