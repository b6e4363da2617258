/*
 * Request payloads for bill pay enrollment and for customer-scoped payee, payment and photo
 * operations. AlliedBillPayCustomerRequest adds a CustomerId on top of the session id. Most payee,
 * payment and photo requests inherit from it, so their constructors forward both values up the
 * chain. Enrollment requests carry a BillPayLogin, and cancelling a single payment needs only its
 * PaymentId. Every value is a public field set once in a constructor.
 */
using DeviceBanking.DTO;

namespace DataAccess
{
    /// <summary>
    /// Pairs the bill pay login with an Account, unlike EnrollAlliedBillPayRequest, which carries
    /// only the login.
    /// </summary>
    public class iPayEnrollRequest : InSessionRequest
    {
        public BillPayLogin Login;

        public Account Account;

        public iPayEnrollRequest(string sessionId, BillPayLogin login, Account acct) : base (sessionId)
        {
            Login = login;
            Account = acct;
        }
    }

    public class EnrollAlliedBillPayRequest : InSessionRequest
    {
        public BillPayLogin BPLogin;

        public EnrollAlliedBillPayRequest(string sessionId, BillPayLogin bpLogin) : base(sessionId)
        {
            BPLogin = bpLogin;
        }
    }

    /// <summary>
    /// Base for the customer-scoped requests below. Its constructor stores CustomerId after
    /// InSessionRequest has taken the session id.
    /// </summary>
    public class AlliedBillPayCustomerRequest : InSessionRequest
    {
        public string CustomerId;

        public AlliedBillPayCustomerRequest(string sessionId, string customerId) : base(sessionId)
        {
            CustomerId = customerId;
        }
    }

    /// <summary>
    /// Derives straight from InSessionRequest, so it sends only the payment id and no CustomerId.
    /// </summary>
    public class AlliedBillPayCancelPaymentRequest : InSessionRequest
    {
        public string PaymentId;

        public AlliedBillPayCancelPaymentRequest(string sessionId, string paymentId) : base(sessionId)
        {
            PaymentId = paymentId;
        }
    }

    /// <summary>
    /// Declares its own CustomerId instead of inheriting from AlliedBillPayCustomerRequest, but
    /// carries a field of the same name.
    /// </summary>
    public class AlliedBillPayCancelPaymentSeriesRequest : InSessionRequest
    {
        public string CustomerId;
        public string PaymentTemplateId;

        public AlliedBillPayCancelPaymentSeriesRequest(string sessionId, string customerId, string paymentTemplateId) : base(sessionId)
        {
            CustomerId = customerId;
            PaymentTemplateId = paymentTemplateId;
        }
    }

    public class AlliedBillPayPaymentRequest : AlliedBillPayCustomerRequest
    {
        /// <summary>
        /// The only value this request adds to the customer id is this flag.
        /// </summary>
        public bool IsScheduled;

        public AlliedBillPayPaymentRequest(string sessionId, string customerId, bool isScheduled) : base(sessionId, customerId)
        {
            IsScheduled = isScheduled;
        }
    }

    public class AlliedBillPayCreatePayeeRequest : AlliedBillPayCustomerRequest
    {
        public AlliedBillPayCreatePayee Payee;

        public AlliedBillPayCreatePayeeRequest(string sessionId, string customerId, AlliedBillPayCreatePayee payee) : base(sessionId, customerId)
        {
            Payee = payee;
        }
    }

    public class AlliedBillPayUpdatePayeeRequest : AlliedBillPayCustomerRequest
    {
        /// <summary>
        /// PayeeId names the payee to change and Payee holds the new values; the create request has
        /// no such id.
        /// </summary>
        public string PayeeId;

        public AlliedBillPayUpdatePayee Payee;

        public AlliedBillPayUpdatePayeeRequest(string sessionId, string customerId, string payeeId, AlliedBillPayUpdatePayee payee) : base(sessionId, customerId)
        {
            PayeeId = payeeId;
            Payee = payee;
        }
    }

    public class AlliedBillPayDeletePayeeRequest : AlliedBillPayCustomerRequest
    {
        public string PayeeId;

        public AlliedBillPayDeletePayeeRequest(string sessionId, string customerId, string payeeId) : base(sessionId, customerId)
        {
            PayeeId = payeeId;
        }
    }

    /// <summary>
    /// Holds both a regular payment and a picture payment; the constructor stores whatever is
    /// passed for each, including null.
    /// </summary>
    public class AlliedBillPaySubmitPaymentRequest : AlliedBillPayCustomerRequest
    {
        public AlliedBillPaySubmitPayment Payment;
        public AlliedBillPaySubmitPicturePayment PicturePayment;

        public AlliedBillPaySubmitPaymentRequest(string sessionId, string customerId, AlliedBillPaySubmitPayment payment, AlliedBillPaySubmitPicturePayment picturePayment) : base(sessionId, customerId)
        {
            Payment = payment;
            PicturePayment = picturePayment;
        }
    }

    public class AlliedBillPayPostPhotoRequest : AlliedBillPayCustomerRequest
    {
        /// <summary>
        /// The image travels as a Base64 string, so binary data must be encoded before it is placed
        /// here.
        /// </summary>
        public string Base64Image;

        public AlliedBillPayPostPhotoRequest(string sessionId, string customerId, string base64Image) : base(sessionId, customerId)
        {
            Base64Image = base64Image;
        }
    }

    public class AlliedBillPayGetPhotoStatusRequest : AlliedBillPayCustomerRequest
    {
        /// <summary>
        /// Sent with the customer id inherited from AlliedBillPayCustomerRequest.
        /// </summary>
        public string PhotoId;

        public AlliedBillPayGetPhotoStatusRequest(string sessionId, string customerId, string photoID) : base(sessionId, customerId)
        {
            PhotoId = photoID;
        }
    }
}
