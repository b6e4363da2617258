namespace DataAccess.wrBillPayService {
    using System.Xml.Serialization;
    
    
    [System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
    [System.Xml.Serialization.XmlTypeAttribute(Namespace="http://mobile.billpaysite.com/")]
    public enum PaymentStatus {
        
        NotSet,
        
        Scheduled,
        
        Processed,
        
        Paid,
        
        Stopped,
        
        Cancelled,
        
        Returned,
        
        Settled,
        
        Resubmitted,
        
        Pending,
        
        ProcessedNOUCheck,
        
        PendingSkip,
        
        Refunded,
        
        Skipped,
        
        Rejected,
    }
}
