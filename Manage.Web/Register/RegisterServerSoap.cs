using System.ServiceModel;

namespace Manage.Web.Register
{
    // The contract of the registration server that RegisterServerSoapClient talks to. Nothing in
    // the site calls that server; these types only let the client compile.
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "Register.RegisterServerSoap")]
    public interface RegisterServerSoap
    {
        [OperationContract(Action = "http://tempuri.org/MakeActiveCode", ReplyAction = "*")]
        MakeActiveCodeResponse MakeActiveCode(MakeActiveCodeRequest request);

        [OperationContract(Action = "http://tempuri.org/MakeActiveCode", ReplyAction = "*")]
        System.Threading.Tasks.Task<MakeActiveCodeResponse> MakeActiveCodeAsync(MakeActiveCodeRequest request);
    }

    [MessageContract(IsWrapped = false)]
    public class MakeActiveCodeRequest
    {
        [MessageBodyMember(Name = "MakeActiveCode", Namespace = "http://tempuri.org/", Order = 0)]
        public MakeActiveCodeRequestBody Body;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "http://tempuri.org/")]
    public class MakeActiveCodeRequestBody
    {
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false, Order = 0)]
        public string username;

        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false, Order = 1)]
        public string pwd;

        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false, Order = 2)]
        public string machineCode;
    }

    [MessageContract(IsWrapped = false)]
    public class MakeActiveCodeResponse
    {
        [MessageBodyMember(Name = "MakeActiveCodeResponse", Namespace = "http://tempuri.org/", Order = 0)]
        public MakeActiveCodeResponseBody Body;
    }

    [System.Runtime.Serialization.DataContract(Namespace = "http://tempuri.org/")]
    public class MakeActiveCodeResponseBody
    {
        [System.Runtime.Serialization.DataMember(EmitDefaultValue = false, Order = 0)]
        public string MakeActiveCodeResult;
    }
}
