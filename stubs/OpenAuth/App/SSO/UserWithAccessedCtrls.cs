// Stand-in for the permission library's OpenAuth.App.SSO.UserWithAccessedCtrls (no registry serves
// the library): the signed-in user with what IAuthoriseFactory gives it access to.
using System.Collections.Generic;
using Manage.Model.Models;

namespace OpenAuth.App.SSO
{
    public class UserWithAccessedCtrls
    {
        public User User { get; set; }

        /// <summary>The user's modules, each with the user's elements of it.</summary>
        public List<ModuleView> Modules { get; set; }

        public List<Role> Roles { get; set; }

        public List<Org> Orgs { get; set; }

        public UserWithAccessedCtrls()
        {
            Modules = new List<ModuleView>();
            Roles = new List<Role>();
            Orgs = new List<Org>();
        }
    }
}
