/*
 * Wraps a repository of access-user rule records with add, get, list, update and delete
 * operations, committing through the unit of work after each write. Reads go straight to the
 * repository, and one query returns the rule IDs linked to one access user.
 */
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Manage.Service
{
    public class AccessuserRuleService : IAccessuserRuleService
    {
        private readonly IAccessuserRuleRepository accessuserRuleRepository;
        private readonly IUnitOfWork unitOfWork;

        public AccessuserRuleService(IAccessuserRuleRepository accessuserRuleRepository, IUnitOfWork unitOfWork)
        {
            this.accessuserRuleRepository = accessuserRuleRepository;
            this.unitOfWork = unitOfWork;
        }

        public void Add(AccessuserRule model)
        {
            accessuserRuleRepository.Add(model);
            Save();
        }

        /// <summary>
        /// Loads the record by id and passes that instance to the repository delete before
        /// committing.
        /// </summary>
        public void Delete(int id)
        {
            var m = accessuserRuleRepository.GetById(id);
            accessuserRuleRepository.Delete(m);
            Save();
        }

        public AccessuserRule Get(int id)
        {
            return accessuserRuleRepository.GetById(id);
        }

        public IEnumerable<AccessuserRule> GetList()
        {
            return accessuserRuleRepository.GetAll();
        }

        public void Update(AccessuserRule model)
        {
            accessuserRuleRepository.Update(model);
            Save();
        }

        /// <summary>
        /// 根据用户查询权限ID
        /// </summary>
        /// <param name="accessUserId"></param>
        public IEnumerable<string> SelectRuleIdList(Guid accessUserId)
        {
            // ToList runs the query at once, so callers get a filled list, empty when the user has
            // no rules, with duplicate rule IDs kept.
            return accessuserRuleRepository.Table.Where(m => m.AccessUserID == accessUserId).Select(m => m.RuleId).ToList();
        }

        /// <summary>
        /// Each write method calls this right after its repository call, so every change is
        /// committed on its own.
        /// </summary>
        public void Save()
        {
            unitOfWork.Commit();
        }
    }
}
