// Stand-in for the permission library's OpenAuth.App.UserManagerApp (no registry serves the
// library): hands on to Manage.Service's UserManagerService and the User repository.
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Repository;
using Manage.Model.Models;
using Manage.Service;

namespace OpenAuth.App
{
    public class UserManagerApp
    {
        private readonly IUserManagerService userManagerService;
        private readonly IUserRepository userRepository;

        public UserManagerApp(IUserManagerService userManagerService, IUserRepository userRepository)
        {
            this.userManagerService = userManagerService;
            this.userRepository = userRepository;
        }

        /// <summary>The user with this account.</summary>
        public User Get(string account)
        {
            return userManagerService.Get(account);
        }

        public List<User> GetUserList()
        {
            return userRepository.GetAll().ToList();
        }
    }
}
