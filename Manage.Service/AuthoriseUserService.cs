/*
 * Limits what one user can see by reading the relevance table, where each row links a FirstId to a
 * SecondId under a Key naming the kind of link. Setting User loads the user's role ids. Each Get
 * method then collects the ids granted either directly to the user or to any of those roles, and
 * fetches the matching records. User must be assigned before any Get call, since the queries read
 * both the user and the cached role ids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Repository;
using System.Linq.Expressions;
using Manage.Model.Models;

namespace Manage.Service
{
    public class AuthoriseUserService : IAuthService
    {
        private readonly IRelevanceRepository relRepository;
        private readonly IOrgRepository orgRepository;
        private readonly IResourceRepository resRepository;
        private readonly IModuleElementRepository elemRepository;
        private readonly IModuleRepository moduleRepository;
        private readonly IRoleRepository roleRepository;

        public AuthoriseUserService(IRelevanceRepository relRepository, IOrgRepository orgRepository, IResourceRepository resRepository, IModuleElementRepository elemRepository, IModuleRepository moduleRepository, IRoleRepository roleRepository)
        {            
            this.relRepository = relRepository;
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
                // Role ids are cached once per assignment; role changes made later are not seen
                // until User is set again.
                userRoleIds = relRepository.GetMany(u => u.FirstId == user.Id && u.Key == "UserRole").Select(u => u.SecondId).ToList();
                
            }
        }

        private List<string> userRoleIds;

        public List<string> UserRoleIds
        {
            get { return userRoleIds; }
        }


        public List<Org> GetOrgs()
        {
            // && binds tighter than ||, so this reads (UserOrg rows for this user) or (RoleOrg
            // rows for any of the user's roles). An org granted both ways still appears once,
            // because the second query filters orgs by membership.
            var orgids = relRepository.GetMany(u => u.Key == "UserOrg" && u.FirstId == user.Id || u.Key == "RoleOrg" && userRoleIds.Contains(u.FirstId)).Select(u => u.SecondId);
            return orgRepository.GetMany(u => orgids.Contains(u.Id)).ToList();
        }

        

        public List<Resource> GetResources()
        {
            // Same direct-or-role pattern as GetOrgs, using the UserResource and RoleResource
            // keys.
            var resIds = relRepository.GetMany(u => u.Key == "UserResource" && u.FirstId == user.Id || u.Key == "RoleResource" && userRoleIds.Contains(u.FirstId)).Select(u => u.SecondId);
            return resRepository.GetMany(u => resIds.Contains(u.Id)).ToList();
        }


        public List<ModuleElement> GetModuleElements()
        {
            // Same pattern again, with the UserElement and RoleElement keys.
            var elemIds = relRepository.GetMany(u => u.Key == "UserElement" && u.FirstId == user.Id || u.Key == "RoleElement"&& userRoleIds.Contains(u.FirstId)).Select(u => u.SecondId);
            return elemRepository.GetMany(u => elemIds.Contains(u.Id)).ToList();
        }

        public List<Module> GetModules()
        {
            var moduleIds = relRepository.GetMany(u => u.Key == "UserModule" && u.FirstId == user.Id || u.Key == "RoleModule" && userRoleIds.Contains(u.FirstId)).Select(u => u.SecondId);
            // Modules come back in ascending SortNo order, unlike the other Get methods.
            return moduleRepository.GetMany(u => moduleIds.Contains(u.Id)).OrderBy(u => u.SortNo).ToList();
        }

        public List<Role> GetRoles()
        {
            // Roles come only from the ids cached when User was set.
            return roleRepository.GetMany(u => userRoleIds.Contains(u.Id)).ToList();
        }
    }
}
