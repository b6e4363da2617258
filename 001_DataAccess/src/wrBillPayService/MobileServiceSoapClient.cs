/*
 * Talks to a bill-pay SOAP web service over WCF. GetPaymentModelResponse is a wrapped message
 * contract that carries a payment model and a user back from one call. MobileServiceSoapClient
 * either picks a binding and address from an EndpointConfiguration or takes them from the caller.
 * Each operation forwards its request object unchanged to the WCF channel and returns the reply as
 * a Task. The binding and address for a configuration must agree on scheme: the SOAP 1.1 endpoint
 * uses HTTPS transport security, the SOAP 1.2 one plain HTTP.
 */
namespace DataAccess.wrBillPayService {
    using System;
    
    
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.ServiceModel.MessageContractAttribute(WrapperName="GetPaymentModelResponse", WrapperNamespace="http://mobile.billpaysite.com/", IsWrapped=true)]
    public class GetPaymentModelResponse {
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=0)]
        public DataAccess.wrBillPayService.PaymentModel GetPaymentModelResult;
        
        [System.ServiceModel.MessageBodyMemberAttribute(Namespace="http://mobile.billpaysite.com/", Order=1)]
        public DataAccess.wrBillPayService.User user;
        
        public GetPaymentModelResponse() {
        }
        
        public GetPaymentModelResponse(DataAccess.wrBillPayService.PaymentModel GetPaymentModelResult, DataAccess.wrBillPayService.User user) {
            this.GetPaymentModelResult = GetPaymentModelResult;
            this.user = user;
        }
    }
    
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    public class MobileServiceSoapClient : System.ServiceModel.ClientBase<DataAccess.wrBillPayService.MobileServiceSoap>, DataAccess.wrBillPayService.MobileServiceSoap {

        public MobileServiceSoapClient(EndpointConfiguration endpointConfiguration) : 
                base(MobileServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), MobileServiceSoapClient.GetEndpointAddress(endpointConfiguration)) {
            // Names the endpoint after the enum value, e.g. "MobileServiceSoap".
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        /// <summary>
        /// The given address replaces the built-in one, but the binding still follows the
        /// configuration, so an https address goes with MobileServiceSoap and an http one with
        /// MobileServiceSoap12.
        /// </summary>
        public MobileServiceSoapClient(EndpointConfiguration endpointConfiguration, string remoteAddress) : 
                base(MobileServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), new System.ServiceModel.EndpointAddress(remoteAddress)) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        public MobileServiceSoapClient(EndpointConfiguration endpointConfiguration, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(MobileServiceSoapClient.GetBindingForEndpoint(endpointConfiguration), remoteAddress) {
            this.Endpoint.Name = endpointConfiguration.ToString();
        }

        /// <summary>
        /// Uses the caller's binding and address as given, with no endpoint name set.
        /// </summary>
        public MobileServiceSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        /// <summary>
        /// Every operation below hands its request to the channel unchanged and returns that Task;
        /// no retry, logging or error mapping is done here.
        /// </summary>
        public System.Threading.Tasks.Task<ActivateUserResponse> ActivateUserAsync(ActivateUserRequest request) {
            return base.Channel.ActivateUserAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetPayeeListResponse> GetPayeeListAsync(GetPayeeListRequest request) {
            return base.Channel.GetPayeeListAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetProcessDatesResponse> GetProcessDatesAsync(GetProcessDatesRequest request) {
            return base.Channel.GetProcessDatesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDeliverByDatesResponse> GetDeliverByDatesAsync(GetDeliverByDatesRequest request) {
            return base.Channel.GetDeliverByDatesAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDeliveryOptionsResponse> GetDeliveryOptionsAsync(GetDeliveryOptionsRequest request) {
            return base.Channel.GetDeliveryOptionsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetAccountListResponse> GetAccountListAsync(GetAccountListRequest request) {
            return base.Channel.GetAccountListAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetLastPaidResponse> GetLastPaidAsync(GetLastPaidRequest request) {
            return base.Channel.GetLastPaidAsync(request);
        }
        
        public System.Threading.Tasks.Task<SubmitPaymentResponse> SubmitPaymentAsync(SubmitPaymentRequest request) {
            return base.Channel.SubmitPaymentAsync(request);
        }
        
        public System.Threading.Tasks.Task<SubmitTransferResponse> SubmitTransferAsync(SubmitTransferRequest request) {
            return base.Channel.SubmitTransferAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetShortcutsResponse> GetShortcutsAsync(GetShortcutsRequest request) {
            return base.Channel.GetShortcutsAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetScheduledResponse> GetScheduledAsync(GetScheduledRequest request) {
            return base.Channel.GetScheduledAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetHistoryResponse> GetHistoryAsync(GetHistoryRequest request) {
            return base.Channel.GetHistoryAsync(request);
        }
        
        public System.Threading.Tasks.Task<PaymentHistoryStatusResponse> PaymentHistoryStatusAsync(PaymentHistoryStatusRequest request) {
            return base.Channel.PaymentHistoryStatusAsync(request);
        }
        
        public System.Threading.Tasks.Task<StopPaymentResponse> StopPaymentAsync(StopPaymentRequest request) {
            return base.Channel.StopPaymentAsync(request);
        }
        
        public System.Threading.Tasks.Task<EditPaymentResponse> EditPaymentAsync(EditPaymentRequest request) {
            return base.Channel.EditPaymentAsync(request);
        }
        
        public System.Threading.Tasks.Task<GetDisclosuresResponse> GetDisclosuresAsync(GetDisclosuresRequest request) {
            return base.Channel.GetDisclosuresAsync(request);
        }
        
        public System.Threading.Tasks.Task<SubscriberValidationResponse> SubscriberValidationAsync(SubscriberValidationRequest request) {
            return base.Channel.SubscriberValidationAsync(request);
        }
        
        /// <summary>
        /// The reply gives both the payment model and a user, as the two fields of
        /// GetPaymentModelResponse.
        /// </summary>
        public System.Threading.Tasks.Task<GetPaymentModelResponse> GetPaymentModelAsync(GetPaymentModelRequest request) {
            return base.Channel.GetPaymentModelAsync(request);
        }
        
        public virtual System.Threading.Tasks.Task OpenAsync() {
            // Wraps the begin/end Open pair of ICommunicationObject in a Task, so opening can be
            // awaited before the first call.
            return System.Threading.Tasks.Task.Factory.FromAsync(((System.ServiceModel.ICommunicationObject)(this)).BeginOpen(null, null), new System.Action<System.IAsyncResult>(((System.ServiceModel.ICommunicationObject)(this)).EndOpen));
        }
        
        private static System.ServiceModel.Channels.Binding GetBindingForEndpoint(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.MobileServiceSoap)) {
                // SOAP 1.1 binding with HTTPS transport security, so the address used with it must
                // have the https scheme.
                System.ServiceModel.BasicHttpBinding result = new System.ServiceModel.BasicHttpBinding();
                // Buffer and received-message limits are raised to int.MaxValue, the same value
                // written as 2147483647 below, and all reader quotas to their maximum, so large
                // replies are not rejected for size.
                result.MaxBufferSize = int.MaxValue;
                result.ReaderQuotas = System.Xml.XmlDictionaryReaderQuotas.Max;
                result.MaxReceivedMessageSize = 2147483647;
                // Cookies the service sets are kept and sent back on later calls from this client
                // instance.
                result.AllowCookies = true;
                result.Security.Mode = System.ServiceModel.BasicHttpSecurityMode.Transport;
                return result;
            }
            if ((endpointConfiguration == EndpointConfiguration.MobileServiceSoap12)) {
                System.ServiceModel.Channels.CustomBinding result = new System.ServiceModel.Channels.CustomBinding();
                System.ServiceModel.Channels.TextMessageEncodingBindingElement textBindingElement = new System.ServiceModel.Channels.TextMessageEncodingBindingElement();
                // SOAP 1.2 envelopes without WS-Addressing headers.
                textBindingElement.MessageVersion = System.ServiceModel.Channels.MessageVersion.CreateVersion(System.ServiceModel.EnvelopeVersion.Soap12, System.ServiceModel.Channels.AddressingVersion.None);
                result.Elements.Add(textBindingElement);
                // Plain HTTP transport with no security, matching the http address
                // GetEndpointAddress gives this configuration.
                System.ServiceModel.Channels.HttpTransportBindingElement httpBindingElement = new System.ServiceModel.Channels.HttpTransportBindingElement();
                httpBindingElement.AllowCookies = true;
                httpBindingElement.MaxBufferSize = int.MaxValue;
                httpBindingElement.MaxReceivedMessageSize = 2147483647;
                result.Elements.Add(httpBindingElement);
                return result;
            }
            // Any other value, such as an integer cast to the enum, throws here, so the
            // constructor fails before a client exists.
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        private static System.ServiceModel.EndpointAddress GetEndpointAddress(EndpointConfiguration endpointConfiguration) {
            if ((endpointConfiguration == EndpointConfiguration.MobileServiceSoap)) {
                // The two built-in addresses differ only in scheme and must stay in step with the
                // bindings above.
                return new System.ServiceModel.EndpointAddress("https://mocservices.billpaysite.com/MobileWS/MobileService.asmx");
            }
            if ((endpointConfiguration == EndpointConfiguration.MobileServiceSoap12)) {
                return new System.ServiceModel.EndpointAddress("http://mocservices.billpaysite.com/MobileWS/MobileService.asmx");
            }
            throw new System.InvalidOperationException(string.Format("Could not find endpoint with name \'{0}\'.", endpointConfiguration));
        }
        
        /// <summary>
        /// Selects which of the two built-in binding and address pairs a constructor uses; the
        /// value's name also becomes the endpoint name.
        /// </summary>
        public enum EndpointConfiguration {
            
            MobileServiceSoap,
            
            MobileServiceSoap12,
        }
    }
}
