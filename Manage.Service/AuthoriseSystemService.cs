/*
 * Gives the built-in System account unrestricted access: each Get method returns every row of its
 * repository as a materialised list, with no relevance filtering. It carries no roles, so
 * UserRoleIds is null rather than an empty list, and callers reading it must allow for that.
 */
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Repository;
using System.Linq.Expressions;
using Manage.Model.Models;
using Manage.Data;

namespace Manage.Service
{
    public class AuthoriseSystemService : IAuthService
    {
        private readonly IOrgRepository orgRepository;
        private readonly IResourceRepository resRepository;
        private readonly IModuleElementRepository elemRepository;
        private readonly IModuleRepository moduleRepository;
        private readonly IRoleRepository roleRepository;

        public AuthoriseSystemService(IOrgRepository orgRepository, IResourceRepository resRepository, IModuleElementRepository elemRepository, IModuleRepository moduleRepository, IRoleRepository roleRepository)
        {
            // The default user matches the one AuthoriseFactory assigns, so the service works even
            // if User is never set.
            user = new User() { Account = "System", Id = string.Empty };
            this.orgRepository = orgRepository;
            this.resRepository = resRepository;
            this.elemRepository = elemRepository;
            this.moduleRepository = moduleRepository;
            this.roleRepository = roleRepository;
        }

        private User user;

        public User User
        {
            get
            {
                return user;
            }
            set
            {
                user = value;
            }
        }

        public List<string> UserRoleIds
        {
            // Null, not empty: calling Contains or Count on the result would throw.
            get { return null; }
        }

        public List<Org> GetOrgs()
        {
            return orgRepository.GetAll().ToList();
        }

        public List<Resource> GetResources()
        {
            return resRepository.GetAll().ToList();
        }


        public List<ModuleElement> GetModuleElements()
        {
            return elemRepository.GetAll().ToList();
        }

        public List<Module> GetModules()
        {
            return moduleRepository.GetAll().ToList();
        }

        public List<Role> GetRoles()
        {
            return roleRepository.GetAll().ToList();
        }
    }
}
