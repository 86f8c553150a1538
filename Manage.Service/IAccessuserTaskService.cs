/*
 * Declares the contract for AccessuserTask records: CRUD keyed by int and Save, an Update that
 * also takes task id strings, AddList over access user and task id strings, and the int task ids
 * of one access user Guid.
 */
using System;
using System.Collections.Generic;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;

namespace Manage.Service
{
    public interface IAccessuserTaskService
    {

        AccessuserTask Get(int id);
        IEnumerable<AccessuserTask> GetList();
        void Add(AccessuserTask model);
        void Delete(int id);
        void Update(AccessuserTask model, String[] taskIds);

        void AddList(String[] accessUserIds, String[] taskIds);

        IEnumerable<int> SelectTaskIdList(Guid accessUserId);
        void Save();
    }
}
