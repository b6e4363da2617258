/*
 * Defines the client-side contract for a SOAP bill-payment service: one interface of asynchronous
 * operations plus, for each operation, a request class and a response class. A caller fills a
 * request object and passes it to the matching Async method. WCF then serializes it with
 * XmlSerializer into a wrapper element named after the operation, in the service namespace. Each
 * response carries the operation's result first, followed by the user, payee or payment that was
 * sent, as the service wrote it back. Body members go on the wire in their Order sequence, so
 * changing an Order value changes the element sequence the service receives.
 */
namespace DataAccess.wrBillPayService {
    using System;
    
        /// <summary>
        /// WCF matches this contract to endpoint configuration by its ConfigurationName, so
        /// renaming that string breaks any configuration entry that refers to it. The contract
        /// Namespace equals the WrapperNamespace and member namespaces used by every message class
        /// below, and changing one without the others puts elements in a namespace the rest do not
        /// use.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.ServiceContractAttribute(Namespace="http://mobile.billpaysite.com/", ConfigurationName="wrBillPayService.MobileServiceSoap")]
    public interface MobileServiceSoap {
        
        /// <summary>
        /// Every operation uses ReplyAction "*", so the client accepts a reply with any SOAP action
        /// instead of checking for one. Action is what the request carries as its SOAP action, and
        /// it must stay unique per operation. ActivateUser sends a User and gets back a bool result
        /// together with the user.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/ActivateUser", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.ActivateUserResponse> ActivateUserAsync(DataAccess.wrBillPayService.ActivateUserRequest request);
        
        /// <summary>
        /// SupportFaults=true makes WCF serialize fault details with XmlSerializer as well, so
        /// faults and bodies use the same serializer. GetPayeeList sends only a User and gets back
        /// the payees as an array alongside the user.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/GetPayeeList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.GetPayeeListResponse> GetPayeeListAsync(DataAccess.wrBillPayService.GetPayeeListRequest request);
        
        /// <summary>
        /// GetProcessDates takes only a User, and its result is a plain DateTime array rather than
        /// a wrapper type.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/GetProcessDates", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.GetProcessDatesResponse> GetProcessDatesAsync(DataAccess.wrBillPayService.GetProcessDatesRequest request);
        
        /// <summary>
        /// This is the only operation that sends both a User and a Payee. Its response returns the
        /// user but not the payee. Its dates come back as the untyped GetDeliverByDatesResult,
        /// whose XML the caller must load itself, rather than as a typed array.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/GetDeliverByDates", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.GetDeliverByDatesResponse> GetDeliverByDatesAsync(DataAccess.wrBillPayService.GetDeliverByDatesRequest request);
        
        /// <summary>
        /// GetDeliveryOptions takes a Payee with no User. Its result is a bool, and the payee comes
        /// back alongside it in the response.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/GetDeliveryOptions", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.GetDeliveryOptionsResponse> GetDeliveryOptionsAsync(DataAccess.wrBillPayService.GetDeliveryOptionsRequest request);
        
        /// <summary>
        /// The AccountTypes argument picks which list is requested, PayFrom or Outbound. The
        /// accounts return as an array next to the user.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/GetAccountList", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.GetAccountListResponse> GetAccountListAsync(DataAccess.wrBillPayService.GetAccountListRequest request);
        
        /// <summary>
        /// Here and in SubmitPayment, SubmitTransfer, PaymentHistoryStatus, StopPayment and
        /// EditPayment, the only argument is a Payment. Each reply returns that payment next to the
        /// result.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/GetLastPaid", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.GetLastPaidResponse> GetLastPaidAsync(DataAccess.wrBillPayService.GetLastPaidRequest request);
        
        /// <summary>
        /// SubmitPayment and SubmitTransfer have identically shaped messages, differing only in
        /// Action and wrapper names. Calling the wrong one therefore still serializes cleanly but
        /// reaches the other operation.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/SubmitPayment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.SubmitPaymentResponse> SubmitPaymentAsync(DataAccess.wrBillPayService.SubmitPaymentRequest request);
        
        /// <summary>
        /// SubmitTransfer sends the Payment under the SubmitTransfer wrapper. Its bool result and
        /// returned payment mirror SubmitPayment.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/SubmitTransfer", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.SubmitTransferResponse> SubmitTransferAsync(DataAccess.wrBillPayService.SubmitTransferRequest request);
        
        /// <summary>
        /// GetShortcuts, GetScheduled and GetHistory all take only a User and return a Payment
        /// array plus the user. Only their wrapper names and actions tell them apart.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/GetShortcuts", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.GetShortcutsResponse> GetShortcutsAsync(DataAccess.wrBillPayService.GetShortcutsRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/GetScheduled", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.GetScheduledResponse> GetScheduledAsync(DataAccess.wrBillPayService.GetScheduledRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/GetHistory", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.GetHistoryResponse> GetHistoryAsync(DataAccess.wrBillPayService.GetHistoryRequest request);
        
        /// <summary>
        /// PaymentHistoryStatus is the only payment-based operation whose result is not a bool; it
        /// returns a PaymentStatus value.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/PaymentHistoryStatus", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.PaymentHistoryStatusResponse> PaymentHistoryStatusAsync(DataAccess.wrBillPayService.PaymentHistoryStatusRequest request);
        
        /// <summary>
        /// StopPayment and EditPayment send one Payment each and return a bool together with the
        /// payment as the service sent it back.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/StopPayment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.StopPaymentResponse> StopPaymentAsync(DataAccess.wrBillPayService.StopPaymentRequest request);
        
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/EditPayment", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.EditPaymentResponse> EditPaymentAsync(DataAccess.wrBillPayService.EditPaymentRequest request);
        
        /// <summary>
        /// GetDisclosures takes a User and returns an array of strings, the only text-array result
        /// in this contract.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/GetDisclosures", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.GetDisclosuresResponse> GetDisclosuresAsync(DataAccess.wrBillPayService.GetDisclosuresRequest request);
        
        /// <summary>
        /// SubscriberValidation takes a User and returns a bool plus the user.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/SubscriberValidation", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.SubscriberValidationResponse> SubscriberValidationAsync(DataAccess.wrBillPayService.SubscriberValidationRequest request);
        
        /// <summary>
        /// GetPaymentModel takes only a User, like the other user-keyed calls.
        /// </summary>
        [System.ServiceModel.OperationContractAttribute(Action="http://mobile.billpaysite.com/GetPaymentModel", ReplyAction="*")]
        [System.ServiceModel.XmlSerializerFormatAttribute(SupportFaults=true)]
        System.Threading.Tasks.Task<DataAccess.wrBillPayService.GetPaymentModelResponse> GetPaymentModelAsync(DataAccess.wrBillPayService.GetPaymentModelRequest request);
    }
    
    /// <summary>
    /// With IsWrapped=true, the body members are written inside one element named by WrapperName in
    /// WrapperNamespace. For this class the body is an ActivateUser element holding a single user
    /// element.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateUser", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class ActivateUserRequest {
        
        /// <summary>
        /// Order=0 makes user the first child of the wrapper. Here it is also the only child.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.User user;
        
        /// <summary>
        /// Public parameterless constructors like this one let the serializer create instances. A
        /// request built this way has a null user until the field is set.
        /// </summary>
        public ActivateUserRequest() {
        }
        
        /// <summary>
        /// Stores the reference as given, with no null check. A null user is passed on to
        /// serialization unchanged.
        /// </summary>
        public ActivateUserRequest(DataAccess.wrBillPayService.User user) {
            this.user = user;
        }
    }
    
    /// <summary>
    /// Response classes put the operation result at Order 0 and the returned object at Order 1.
    /// This one's wrapper element is ActivateUserResponse.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="ActivateUserResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class ActivateUserResponse {
        
        /// <summary>
        /// Holds the boolean outcome of activation, separate from the returned user.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public bool ActivateUserResult;
        
        /// <summary>
        /// Deserialization builds a new User object for this field, distinct from the one placed in
        /// the request. Any values the service changed are visible only here, not on the caller's
        /// original object.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.User user;
        
        /// <summary>
        /// Used when the reply is deserialized; both fields start at their defaults, false and
        /// null.
        /// </summary>
        public ActivateUserResponse() {
        }
        
        /// <summary>
        /// The parameters share the field names, so the this. qualifier is what makes each
        /// assignment target a field. Without it, each line would assign a parameter to itself.
        /// </summary>
        public ActivateUserResponse(bool ActivateUserResult, DataAccess.wrBillPayService.User user) {
            this.ActivateUserResult = ActivateUserResult;
            this.user = user;
        }
    }
    
    /// <summary>
    /// Same shape as ActivateUserRequest. Only the GetPayeeList wrapper name distinguishes the two
    /// messages on the wire.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPayeeList", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetPayeeListRequest {
        
        /// <summary>
        /// Sole body member, so Order=0 places it directly under the GetPayeeList wrapper.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.User user;
        
        public GetPayeeListRequest() {
        }
        
        /// <summary>
        /// Assigns the user without copying it. Later changes to that object before the call is
        /// sent show up in the request.
        /// </summary>
        public GetPayeeListRequest(DataAccess.wrBillPayService.User user) {
            this.user = user;
        }
    }
    
    /// <summary>
    /// Pairs the payee array with the returned user under the GetPayeeListResponse wrapper.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPayeeListResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetPayeeListResponse {
        
        /// <summary>
        /// IsNullable=false writes each Payee as a non-nillable element. If the array element is
        /// absent from the reply, the field stays null, so check for null before iterating.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public DataAccess.wrBillPayService.Payee[] GetPayeeListResult;
        
        /// <summary>
        /// Order=1 places the returned user after the payee array inside the wrapper.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.User user;
        
        public GetPayeeListResponse() {
        }
        
        public GetPayeeListResponse(DataAccess.wrBillPayService.Payee[] GetPayeeListResult, DataAccess.wrBillPayService.User user) {
            this.GetPayeeListResult = GetPayeeListResult;
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProcessDates", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetProcessDatesRequest {
        
        /// <summary>
        /// A User is the only input, the same as for the payee list.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.User user;
        
        public GetProcessDatesRequest() {
        }
        
        public GetProcessDatesRequest(DataAccess.wrBillPayService.User user) {
            this.user = user;
        }
    }
    
    /// <summary>
    /// The response pairs the date array with the returned user.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetProcessDatesResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetProcessDatesResponse {
        
        /// <summary>
        /// DateTime is a value type, so entries of this array are never null. When the element is
        /// absent, though, the array itself stays null.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public System.DateTime[] GetProcessDatesResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.User user;
        
        public GetProcessDatesResponse() {
        }
        
        public GetProcessDatesResponse(System.DateTime[] GetProcessDatesResult, DataAccess.wrBillPayService.User user) {
            this.GetProcessDatesResult = GetProcessDatesResult;
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeliverByDates", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetDeliverByDatesRequest {
        
        /// <summary>
        /// The user is written first inside the GetDeliverByDates wrapper.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.User user;
        
        /// <summary>
        /// Order=1 places the payee after the user. Both members sit under the same wrapper.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.Payee payee;
        
        public GetDeliverByDatesRequest() {
        }
        
        /// <summary>
        /// Sets both members in the order they are serialized, user then payee.
        /// </summary>
        public GetDeliverByDatesRequest(DataAccess.wrBillPayService.User user, DataAccess.wrBillPayService.Payee payee) {
            this.user = user;
            this.payee = payee;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeliverByDatesResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetDeliverByDatesResponse {
        
        /// <summary>
        /// Holds raw XML elements rather than typed dates. Reading the dates means loading this
        /// result into a DataSet first.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.GetDeliverByDatesResult GetDeliverByDatesResult;
        
        /// <summary>
        /// Only the user comes back here; the payee from the request is not returned by this
        /// operation.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.User user;
        
        public GetDeliverByDatesResponse() {
        }
        
        public GetDeliverByDatesResponse(DataAccess.wrBillPayService.GetDeliverByDatesResult GetDeliverByDatesResult, DataAccess.wrBillPayService.User user) {
            this.GetDeliverByDatesResult = GetDeliverByDatesResult;
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeliveryOptions", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetDeliveryOptionsRequest {
        
        /// <summary>
        /// The payee is the only member, and no user is sent with it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.Payee payee;
        
        public GetDeliveryOptionsRequest() {
        }
        
        public GetDeliveryOptionsRequest(DataAccess.wrBillPayService.Payee payee) {
            this.payee = payee;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDeliveryOptionsResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetDeliveryOptionsResponse {
        
        /// <summary>
        /// The bool outcome is kept separate from the payee returned at Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public bool GetDeliveryOptionsResult;
        
        /// <summary>
        /// A new Payee object built from the reply. Values the service sets, such as its
        /// RushOptions flags, appear on this instance and not on the payee the caller sent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.Payee payee;
        
        public GetDeliveryOptionsResponse() {
        }
        
        public GetDeliveryOptionsResponse(bool GetDeliveryOptionsResult, DataAccess.wrBillPayService.Payee payee) {
            this.GetDeliveryOptionsResult = GetDeliveryOptionsResult;
            this.payee = payee;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAccountList", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetAccountListRequest {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.User user;
        
        /// <summary>
        /// XmlSerializer writes the enum by member name, PayFrom or Outbound. A request made with
        /// the parameterless constructor and left unset sends PayFrom, the zero value.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.AccountTypes type;
        
        public GetAccountListRequest() {
        }
        
        /// <summary>
        /// Takes both the user and the account type, writing them in the same order as their Order
        /// values.
        /// </summary>
        public GetAccountListRequest(DataAccess.wrBillPayService.User user, DataAccess.wrBillPayService.AccountTypes type) {
            this.user = user;
            this.type = type;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetAccountListResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetAccountListResponse {
        
        /// <summary>
        /// Account items are non-nillable elements. The array field is null when the reply leaves
        /// the element out.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public DataAccess.wrBillPayService.Account[] GetAccountListResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.User user;
        
        public GetAccountListResponse() {
        }
        
        public GetAccountListResponse(DataAccess.wrBillPayService.Account[] GetAccountListResult, DataAccess.wrBillPayService.User user) {
            this.GetAccountListResult = GetAccountListResult;
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLastPaid", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetLastPaidRequest {
        
        /// <summary>
        /// The only input is a Payment; no separate User member is sent.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.Payment payment;
        
        public GetLastPaidRequest() {
        }
        
        public GetLastPaidRequest(DataAccess.wrBillPayService.Payment payment) {
            this.payment = payment;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetLastPaidResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetLastPaidResponse {
        
        /// <summary>
        /// The result is a bool, kept distinct from the payment returned at Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public bool GetLastPaidResult;
        
        /// <summary>
        /// Deserialized as a new Payment object. Fields filled in by the service are read from
        /// here.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.Payment payment;
        
        public GetLastPaidResponse() {
        }
        
        public GetLastPaidResponse(bool GetLastPaidResult, DataAccess.wrBillPayService.Payment payment) {
            this.GetLastPaidResult = GetLastPaidResult;
            this.payment = payment;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SubmitPayment", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class SubmitPaymentRequest {
        
        /// <summary>
        /// SubmitPayment carries nothing but this Payment, so everything the service needs must be
        /// set on it before sending.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.Payment payment;
        
        public SubmitPaymentRequest() {
        }
        
        public SubmitPaymentRequest(DataAccess.wrBillPayService.Payment payment) {
            this.payment = payment;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SubmitPaymentResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class SubmitPaymentResponse {
        
        /// <summary>
        /// The bool outcome of the submission. The returned payment travels separately at Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public bool SubmitPaymentResult;
        
        /// <summary>
        /// The service's copy of the submitted payment, deserialized into a new object.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.Payment payment;
        
        public SubmitPaymentResponse() {
        }
        
        public SubmitPaymentResponse(bool SubmitPaymentResult, DataAccess.wrBillPayService.Payment payment) {
            this.SubmitPaymentResult = SubmitPaymentResult;
            this.payment = payment;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SubmitTransfer", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class SubmitTransferRequest {
        
        /// <summary>
        /// Same member as SubmitPaymentRequest. Only the SubmitTransfer wrapper and action differ.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.Payment payment;
        
        public SubmitTransferRequest() {
        }
        
        public SubmitTransferRequest(DataAccess.wrBillPayService.Payment payment) {
            this.payment = payment;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SubmitTransferResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class SubmitTransferResponse {
        
        /// <summary>
        /// The transfer outcome as a bool, ahead of the returned payment.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public bool SubmitTransferResult;
        
        /// <summary>
        /// The service's copy of the transfer payment. The caller's original object is not updated.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.Payment payment;
        
        public SubmitTransferResponse() {
        }
        
        public SubmitTransferResponse(bool SubmitTransferResult, DataAccess.wrBillPayService.Payment payment) {
            this.SubmitTransferResult = SubmitTransferResult;
            this.payment = payment;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetShortcuts", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetShortcutsRequest {
        
        /// <summary>
        /// A User is the only input to GetShortcuts.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.User user;
        
        public GetShortcutsRequest() {
        }
        
        public GetShortcutsRequest(DataAccess.wrBillPayService.User user) {
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetShortcutsResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetShortcutsResponse {
        
        /// <summary>
        /// Shortcuts are returned as Payment objects. The array stays null if the reply omits it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public DataAccess.wrBillPayService.Payment[] GetShortcutsResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.User user;
        
        public GetShortcutsResponse() {
        }
        
        public GetShortcutsResponse(DataAccess.wrBillPayService.Payment[] GetShortcutsResult, DataAccess.wrBillPayService.User user) {
            this.GetShortcutsResult = GetShortcutsResult;
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetScheduled", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetScheduledRequest {
        
        /// <summary>
        /// GetScheduled takes only the user, with the same shape as GetShortcutsRequest.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.User user;
        
        public GetScheduledRequest() {
        }
        
        public GetScheduledRequest(DataAccess.wrBillPayService.User user) {
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetScheduledResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetScheduledResponse {
        
        /// <summary>
        /// Scheduled items come back as non-nillable Payment elements; check for a null array.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public DataAccess.wrBillPayService.Payment[] GetScheduledResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.User user;
        
        public GetScheduledResponse() {
        }
        
        public GetScheduledResponse(DataAccess.wrBillPayService.Payment[] GetScheduledResult, DataAccess.wrBillPayService.User user) {
            this.GetScheduledResult = GetScheduledResult;
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetHistory", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetHistoryRequest {
        
        /// <summary>
        /// GetHistory also takes only the user.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.User user;
        
        public GetHistoryRequest() {
        }
        
        public GetHistoryRequest(DataAccess.wrBillPayService.User user) {
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetHistoryResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetHistoryResponse {
        
        /// <summary>
        /// History entries are Payment objects too, so the same Payment type serves shortcuts,
        /// scheduled items and history.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public DataAccess.wrBillPayService.Payment[] GetHistoryResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.User user;
        
        public GetHistoryResponse() {
        }
        
        public GetHistoryResponse(DataAccess.wrBillPayService.Payment[] GetHistoryResult, DataAccess.wrBillPayService.User user) {
            this.GetHistoryResult = GetHistoryResult;
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PaymentHistoryStatus", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class PaymentHistoryStatusRequest {
        
        /// <summary>
        /// The payment whose status is requested is the only member.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.Payment payment;
        
        public PaymentHistoryStatusRequest() {
        }
        
        public PaymentHistoryStatusRequest(DataAccess.wrBillPayService.Payment payment) {
            this.payment = payment;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="PaymentHistoryStatusResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class PaymentHistoryStatusResponse {
        
        /// <summary>
        /// Unlike the other payment operations, the result is a PaymentStatus and not a bool.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.PaymentStatus PaymentHistoryStatusResult;
        
        /// <summary>
        /// The returned payment follows the status at Order 1.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.Payment payment;
        
        public PaymentHistoryStatusResponse() {
        }
        
        public PaymentHistoryStatusResponse(DataAccess.wrBillPayService.PaymentStatus PaymentHistoryStatusResult, DataAccess.wrBillPayService.Payment payment) {
            this.PaymentHistoryStatusResult = PaymentHistoryStatusResult;
            this.payment = payment;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="StopPayment", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class StopPaymentRequest {
        
        /// <summary>
        /// StopPayment sends only the payment to act on.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.Payment payment;
        
        public StopPaymentRequest() {
        }
        
        public StopPaymentRequest(DataAccess.wrBillPayService.Payment payment) {
            this.payment = payment;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="StopPaymentResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class StopPaymentResponse {
        
        /// <summary>
        /// The bool outcome of the stop request.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public bool StopPaymentResult;
        
        /// <summary>
        /// The service's copy of the payment after the stop request.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.Payment payment;
        
        public StopPaymentResponse() {
        }
        
        public StopPaymentResponse(bool StopPaymentResult, DataAccess.wrBillPayService.Payment payment) {
            this.StopPaymentResult = StopPaymentResult;
            this.payment = payment;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="EditPayment", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class EditPaymentRequest {
        
        /// <summary>
        /// EditPayment sends the payment as edited. No other fields accompany it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.Payment payment;
        
        public EditPaymentRequest() {
        }
        
        public EditPaymentRequest(DataAccess.wrBillPayService.Payment payment) {
            this.payment = payment;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="EditPaymentResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class EditPaymentResponse {
        
        /// <summary>
        /// The bool outcome of the edit, followed by the returned payment.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public bool EditPaymentResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.Payment payment;
        
        public EditPaymentResponse() {
        }
        
        public EditPaymentResponse(bool EditPaymentResult, DataAccess.wrBillPayService.Payment payment) {
            this.EditPaymentResult = EditPaymentResult;
            this.payment = payment;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDisclosures", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetDisclosuresRequest {
        
        /// <summary>
        /// GetDisclosures takes only the user.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.User user;
        
        public GetDisclosuresRequest() {
        }
        
        public GetDisclosuresRequest(DataAccess.wrBillPayService.User user) {
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetDisclosuresResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetDisclosuresResponse {
        
        /// <summary>
        /// Each disclosure is a non-nillable string element. The array itself is null when the
        /// reply omits it.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        [System.Xml.Serialization.XmlArrayItemAttribute(IsNullable=false)]
        public string[] GetDisclosuresResult;
        
        /// <summary>
        /// Order=1 places the returned user after the disclosure strings.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.User user;
        
        public GetDisclosuresResponse() {
        }
        
        public GetDisclosuresResponse(string[] GetDisclosuresResult, DataAccess.wrBillPayService.User user) {
            this.GetDisclosuresResult = GetDisclosuresResult;
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SubscriberValidation", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class SubscriberValidationRequest {
        
        /// <summary>
        /// SubscriberValidation sends only the user.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.User user;
        
        public SubscriberValidationRequest() {
        }
        
        public SubscriberValidationRequest(DataAccess.wrBillPayService.User user) {
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="SubscriberValidationResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class SubscriberValidationResponse {
        
        /// <summary>
        /// The bool validation outcome, kept separate from the returned user.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public bool SubscriberValidationResult;
        
        /// <summary>
        /// The service's copy of the user, deserialized into a new object.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.User user;
        
        public SubscriberValidationResponse() {
        }
        
        public SubscriberValidationResponse(bool SubscriberValidationResult, DataAccess.wrBillPayService.User user) {
            this.SubscriberValidationResult = SubscriberValidationResult;
            this.user = user;
        }
    }
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPaymentModel", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetPaymentModelRequest {
        
        /// <summary>
        /// GetPaymentModel sends only the user, like the other user-keyed requests.
        /// </summary>
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.User user;
        
        public GetPaymentModelRequest() {
        }
        
        public GetPaymentModelRequest(DataAccess.wrBillPayService.User user) {
            this.user = user;
        }
    }
    
    /// <summary>
    /// A DataSet returned by the service: its schema in Any, its diffgram (the rows) in Any1.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(AnonymousType=true, Namespace="http://mobile.billpaysite.com/")]
    public class GetDeliverByDatesResult {
        
        /// <summary>
        /// XmlAnyElement limited to the XML Schema namespace gathers every schema element of the
        /// reply into this array. The first entry is the one to pass to DataSet.ReadXmlSchema.
        /// </summary>
        [System.Xml.Serialization.XmlAnyElementAttribute(Namespace="http://www.w3.org/2001/XMLSchema", Order=0)]
        public System.Xml.XmlElement[] Any;
        
        /// <summary>
        /// The diffgram element holding the rows. Load it with DataSet.ReadXml using
        /// XmlReadMode.DiffGram only after the schema from Any has been read, because the rows need
        /// the table definitions to load into.
        /// </summary>
        [System.Xml.Serialization.XmlAnyElementAttribute(Namespace="urn:schemas-microsoft-com:xml-diffgram-v1", Order=1)]
        public System.Xml.XmlElement Any1;
    }
}
