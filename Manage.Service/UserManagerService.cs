/*
 * Manages users: it adds or updates a user, deletes users together with their relevance rows, and
 * returns paged or fixed-size user lists. Results are anonymous shapes that carry each user's
 * organizations as comma-joined names and ids, fetched with LoadByUser. Writes go through the
 * repositories and are saved with a single unitOfWork.Commit(). Org filters use GetSubOrgs, so a
 * given org's whole subtree is included.
 */
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace Manage.Service
{
    public class UserManagerService:IUserManagerService
    {
        private readonly IUnitOfWork unitOfWork;
        private readonly IRelevanceRepository relRepository;
        private readonly IOrgRepository orgRepository;
        private readonly IUserRepository userRepository;

        private readonly IAuthoriseFactory authoriseFactory;

        public UserManagerService(IUnitOfWork unitOfWork
            , IRelevanceRepository relRepository
            , IOrgRepository orgRepository
            , IUserRepository userRepository
            , IAuthoriseFactory authoriseFactory)
        {
            this.unitOfWork = unitOfWork;
            this.relRepository = relRepository;
            this.orgRepository = orgRepository;
            this.userRepository = userRepository;

            this.authoriseFactory = authoriseFactory;
        }

        public void AddOrUpdate(User model)
        {
            // An empty Id marks a new user.
            if (model.Id == string.Empty)
            {
                // The Account must be unique for new users. A match throws before anything is
                // added, so nothing is committed. Updates skip this check.
                if (userRepository.Get(u => u.Account == model.Account) != null) throw new Exception("用户账号已存在");
                // CreateTime is set only on insert; an update keeps whatever value the model
                // carries.
                model.CreateTime = DateTime.Now;
                userRepository.Add(model);
            }
            else
            {
                userRepository.Update(model);
            }
            unitOfWork.Commit();
        }

        public void Delete(string[] ids)
        {
            // All rows whose Id is in ids are removed in one call.
            userRepository.Delete(u=>ids.Contains(u.Id));

            // The user's org, module and role links are cleared alongside the user, so no
            // relevance rows refer to a deleted user.
            relRepository.DeleteBy("UserOrg", ids);
            relRepository.DeleteBy("UserModule", ids);
            relRepository.DeleteBy("UserRole", ids);
            
            // A single commit saves the user deletion and all three relevance deletions together.
            unitOfWork.Commit();
        }

        public object Load(string orgId, int pageIndex, int pageSize)
        {
            // Page numbers start at 1; values below 1 are clamped.
            if (pageIndex < 1) pageIndex = 1;

            IEnumerable<User> source = userRepository.GetAll();

            if (orgId != string.Empty)
            {
                string[] subIds = orgRepository.GetSubOrgs(orgId).Select(u => u.Id).ToArray();
                // The filter is deferred and is re-evaluated by each later Any and Count.
                source = source.Where(u => subIds.Contains(u.Id));
            }

            if (source.Any())
            {
                // Ordering by Id gives paging a stable order. Skip is (pageIndex-1)*pageSize, so
                // page 3 of size 10 skips 20 rows.
                var users = source.OrderBy(u => u.Id).Skip((pageIndex - 1) * pageSize).Take(pageSize).Select(u => new
                {
                    Id = u.Id,
                    Account = u.Account,
                    Name = u.Name,
                    Sex = u.Sex,
                    Status = u.Status,
                    TypeId = u.TypeId,
                    TypeName = u.TypeName,
                    BizCode = u.BizCode,
                    CreateTime = u.CreateTime,
                    OrgName = string.Join(",", orgRepository.LoadByUser(u.Id).Select(_u => _u.Name).ToList()),
                    OrgId = string.Join(",", orgRepository.LoadByUser(u.Id).Select(_u => _u.Id).ToList())
                });
                return new
                {
                    TotalCount = source.Count(),
                    PageCount = (int)Math.Ceiling((double)source.Count() / pageSize),
                    Data = users,
                    PageIndex = pageIndex
                };
            }
            else
            {
                // With no users, the result has no Data property.
                return new
                {
                    TotalCount = 0,
                    PageCount = 0,
                    PageIndex = pageIndex
                };
            }

        }

        public object LoadById(string Id)
        {
            int pageIndex = 1;
            int pageSize = 30;
            // Id is passed to LoadInOrgs as a one-element array. The result is limited to the
            // first 30 users ordered by Id.
            return userRepository.LoadInOrgs(new string[] { Id }).OrderBy(u => u.Id).Skip((pageIndex - 1) * pageSize).Take(pageSize).Select(u => new
            {
                Id = u.Id,
                Account = u.Account,
                Name = u.Name,
                Sex = u.Sex,
                Status = u.Status,
                TypeId = u.TypeId,
                TypeName = u.TypeName,
                BizCode = u.BizCode,
                CreateTime = u.CreateTime,
                OrgName = string.Join(",", orgRepository.LoadByUser(u.Id).Select(_u => _u.Name).ToList()),
                OrgId = string.Join(",", orgRepository.LoadByUser(u.Id).Select(_u => _u.Id).ToList())
            }).ToList<dynamic>();
        }

        public object LoadAll()
        {
            int pageIndex = 1;
            int pageSize = 30;
            // Returns the first 30 users by Id. ToList runs the per-user org lookups immediately.
            return userRepository.GetAll().OrderBy(u => u.Id).Skip((pageIndex - 1) * pageSize).Take(pageSize).Select(u => new
            {
                Id = u.Id,
                Account = u.Account,
                Name = u.Name,
                Sex = u.Sex,
                Status = u.Status,
                BizCode = u.BizCode,
                CreateTime = u.CreateTime,
                TypeId = u.TypeId,
                TypeName = u.TypeName,
                OrgName = string.Join(",", orgRepository.LoadByUser(u.Id).Select(_u => _u.Name).ToList()),
                OrgId = string.Join(",", orgRepository.LoadByUser(u.Id).Select(_u => _u.Id).ToList())
            }).ToList<dynamic>();
        }

        public List<User> GetUsers(IEnumerable<string> userids)
        {
            // Unknown ids are ignored, so the list may be shorter than userids.
            return userRepository.GetMany(u => userids.Contains(u.Id)).ToList();
        }

        public User Get(string account)
        {
            // Never returns null; an unknown account yields a blank User.
            return userRepository.Get(u => u.Account == account) ?? new User();
        }

        public int GetUserCntInOrg(string orgId)
        {
            // The total over all users is used when orgId is empty.
            int cnt = userRepository.GetAll().Count();

            if (orgId != string.Empty)
            {
                // Unlike RoleManagerService.GetRoleCntInOrg, this count covers the org's whole
                // subtree.
                IEnumerable<string> orgids = orgRepository.GetSubOrgs(orgId).Select(u => u.Id);
                cnt = userRepository.GetUserCntInOrgs(orgids.ToArray());
            }
            return cnt;
        }
    }
}
