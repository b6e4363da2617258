[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="https://www.pfmvendor.example/Pfm", ConfigurationName="PfmService")]
public interface PfmService {
    [System.ServiceModel.OperationContractAttribute(Action="https://www.pfmvendor.example/Pfm/PfmService/SendRequest", ReplyAction="https://www.pfmvendor.example/Pfm/PfmService/SendRequestResponse")]
    System.Threading.Tasks.Task<string> SendRequestAsync(string XmlRequest);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
public class PfmServiceClient : System.ServiceModel.ClientBase<PfmService>, PfmService {
    public PfmServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : base(binding, remoteAddress) {
    }

    public System.Threading.Tasks.Task<string> SendRequestAsync(string XmlRequest) {
        return base.Channel.SendRequestAsync(XmlRequest);
    }
}
