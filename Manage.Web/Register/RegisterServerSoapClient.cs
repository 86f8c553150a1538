using System.CodeDom.Compiler;
using System.Diagnostics;
using System.ComponentModel;
using System.ServiceModel;
using System.Threading.Tasks;


namespace Manage.Web.Register
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [System.Diagnostics.DebuggerStepThroughAttribute()]

    public class RegisterServerSoapClient : System.ServiceModel.ClientBase<RegisterServerSoap>, RegisterServerSoap
    {

        public RegisterServerSoapClient()
        {
        }

        public RegisterServerSoapClient(string endpointConfigurationName) :
                base(endpointConfigurationName)
        {
        }

        public RegisterServerSoapClient(string endpointConfigurationName, string remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public RegisterServerSoapClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) :
                base(endpointConfigurationName, remoteAddress)
        {
        }

        public RegisterServerSoapClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) :
                base(binding, remoteAddress)
        {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        Manage.Web.Register.MakeActiveCodeResponse Manage.Web.Register.RegisterServerSoap.MakeActiveCode(Manage.Web.Register.MakeActiveCodeRequest request)
        {
            return base.Channel.MakeActiveCode(request);
        }

        public string MakeActiveCode(string username, string pwd, string machineCode)
        {
            Manage.Web.Register.MakeActiveCodeRequest inValue = new Manage.Web.Register.MakeActiveCodeRequest();
            inValue.Body = new Manage.Web.Register.MakeActiveCodeRequestBody();
            inValue.Body.username = username;
            inValue.Body.pwd = pwd;
            inValue.Body.machineCode = machineCode;
            Manage.Web.Register.MakeActiveCodeResponse retVal = ((Manage.Web.Register.RegisterServerSoap)(this)).MakeActiveCode(inValue);
            return retVal.Body.MakeActiveCodeResult;
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        System.Threading.Tasks.Task<Manage.Web.Register.MakeActiveCodeResponse> Manage.Web.Register.RegisterServerSoap.MakeActiveCodeAsync(Manage.Web.Register.MakeActiveCodeRequest request)
        {
            return base.Channel.MakeActiveCodeAsync(request);
        }

        public System.Threading.Tasks.Task<Manage.Web.Register.MakeActiveCodeResponse> MakeActiveCodeAsync(string username, string pwd, string machineCode)
        {
            Manage.Web.Register.MakeActiveCodeRequest inValue = new Manage.Web.Register.MakeActiveCodeRequest();
            inValue.Body = new Manage.Web.Register.MakeActiveCodeRequestBody();
            inValue.Body.username = username;
            inValue.Body.pwd = pwd;
            inValue.Body.machineCode = machineCode;
            return ((Manage.Web.Register.RegisterServerSoap)(this)).MakeActiveCodeAsync(inValue);
        }
    }
}
