/*
 * Base for request/response objects: a subclass supplies both tags and fills m_strRQ, and
 * XmlRequest wraps that body in RequestTag.
 */
namespace DataAccess
{
    public abstract class CBase : CFramework
    {
        protected string m_strRQ;
        protected string m_strRS;
        protected string m_strAction;
        public abstract string RequestTag { get; }
        public abstract string ResponseTag { get; }

        public string ErrorCode { get; protected set; }

        public string ErrorMessage { get; protected set; }

        public CBase()
        {
        }

        /// <summary>
        /// Calls the overridable ResponseTag before the subclass constructor body runs, so
        /// overrides must not depend on subclass instance state.
        /// </summary>
        public CBase(string XmlResponse)
        {
            getXmlRQ(XmlResponse, ResponseTag);
        }

        public string XmlRequest()
        {
            return addToken(RequestTag, m_strRQ);
        }
    }
}
