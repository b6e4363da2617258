using System.ServiceModel;
using System.ServiceModel.Channels;

[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
[System.ServiceModel.ServiceContractAttribute(Namespace="https://services.example/Optimus", ConfigurationName="OptimusService")]
public interface OptimusService {
    [System.ServiceModel.OperationContractAttribute(Action="https://services.example/Optimus/OptimusService/SendRequest", ReplyAction="https://services.example/Optimus/OptimusService/SendRequestResponse")]
    System.Threading.Tasks.Task<string> SendRequestAsync(string XmlRequest);
}

[System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.Tools.ServiceModel.Svcutil", "2.1.0")]
public class OptimusServiceClient : System.ServiceModel.ClientBase<OptimusService>, OptimusService {
    public OptimusServiceClient(Binding binding, EndpointAddress remoteAddress) : base(binding, remoteAddress) {
    }

    public System.Threading.Tasks.Task<string> SendRequestAsync(string XmlRequest) {
        return base.Channel.SendRequestAsync(XmlRequest);
    }
}
