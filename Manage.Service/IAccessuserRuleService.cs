/*
 * Declares the contract for AccessuserRule records: fetch by int id, list, add, update, delete,
 * list the rule id strings held by one access user Guid, and Save.
 */
using System;
using System.Collections.Generic;
using Manage.Model.Models;

namespace Manage.Service
{
    public interface IAccessuserRuleService
    {
        AccessuserRule Get(int id);
        IEnumerable<AccessuserRule> GetList();
        void Add(AccessuserRule model);
        void Delete(int id);
        void Update(AccessuserRule model);
        IEnumerable<String> SelectRuleIdList(Guid accessUserId);
        void Save();
    }
}
