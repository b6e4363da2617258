/*
 * Request payloads for person-to-person payments: cancelling one by its numeric id, or submitting
 * a new P2PPayment object, each with the session id.
 */
using DeviceBanking.DTO;

namespace DataAccess
{
    public class CancelP2PPaymentRequest : InSessionRequest
    {
        public long PaymentID;

        public CancelP2PPaymentRequest(string sessionId, long paymentId) : base(sessionId)
        {
            PaymentID = paymentId;
        }
    }

    public class SubmitP2PPaymentRequest : InSessionRequest
    {
        public P2PPayment Payment;

        public SubmitP2PPaymentRequest(string sessionId, P2PPayment payment) : base(sessionId)
        {
            Payment = payment;
        }
    }
}
