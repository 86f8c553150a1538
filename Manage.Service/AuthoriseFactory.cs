/*
 * Builds the authorisation view for a login. The account name "System" gets an
 * AuthoriseSystemService that sees every record. Any other account is looked up and wrapped in an
 * AuthoriseUserService limited to that user's own and role-based grants. A lookup that finds no
 * user throws instead of returning null, so callers never receive a null service.
 */
using System;
using Manage.Data.Repository;
using System.Linq.Expressions;
using Manage.Model.Models;

namespace Manage.Service
{
    public class AuthoriseFactory : IAuthoriseFactory
    {
        private readonly IUserRepository userRepository;
        private readonly IRelevanceRepository relRepository;
        private readonly IOrgRepository orgRepository;
        private readonly IResourceRepository resRepository;
        private readonly IModuleElementRepository elemRepository;
        private readonly IModuleRepository moduleRepository;
        private readonly IRoleRepository roleRepository;

        public AuthoriseFactory(IUserRepository userRepository, IRelevanceRepository relRepository, IOrgRepository orgRepository, IResourceRepository resRepository, IModuleElementRepository elemRepository, IModuleRepository moduleRepository, IRoleRepository roleRepository)
        {
            this.userRepository = userRepository;
            this.relRepository = relRepository;
            this.orgRepository = orgRepository;
            this.resRepository = resRepository;
            this.elemRepository = elemRepository;
            this.moduleRepository = moduleRepository;
            this.roleRepository = roleRepository;
        }
        public IAuthService Create(string loginUser)
        {

            // The System account needs no user row; its User is built in place with an empty Id.
            if (loginUser == "System")
            {
                return new AuthoriseSystemService(orgRepository, resRepository, elemRepository, moduleRepository, roleRepository) { User = new User() { Account = "System", Id = string.Empty } };
            }
            else
            {
                var user = userRepository.Get(u => u.Account == loginUser);
                if (user != null)
                {
                    return new AuthoriseUserService(relRepository, orgRepository, resRepository, elemRepository, moduleRepository, roleRepository) { User = user };
                }
                else
                {
                    // Thrown as a plain Exception, so callers must catch the base type to handle
                    // an unknown account.
                    throw new Exception("用户不存在");
                }
            }
        }

        public IAuthService Create(Guid userId)
        {
            // User ids are stored as strings, so the Guid is compared in its default lowercase
            // hyphenated ToString form; an Id stored in another format would not match.
            var user = userRepository.Get(u => u.Id == userId.ToString());
            if (user != null)
            {
                // Reuses the account-based path, so a user whose Account is "System" also gets the
                // unrestricted service.
                return this.Create(user.Account);
            }
            throw new Exception("用户不存在");
        }
    }
}
