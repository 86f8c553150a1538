// Stand-in for the permission library's OpenAuth.App.SSO.LoginResult (no registry serves the
// library): the answer of a sign-in, Code 200 with the Token, or another code with the Message.
using Infrastructure;

namespace OpenAuth.App.SSO
{
    public class LoginResult : Response<string>
    {
        public string Token { get; set; }

        public string ReturnUrl { get; set; }
    }
}
