/*
 * Declares the TaskInfo contract: CRUD and Save plus bulk delete by id strings. Get takes an Int64
 * id while Delete takes an int.
 */
using System;
using System.Collections.Generic;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;

namespace Manage.Service
{
    public interface ITaskInfoService
    {

        TaskInfo Get(Int64 id);
        IEnumerable<TaskInfo> GetList();
        void Add(TaskInfo model);
        void Delete(int id);
        void Update(TaskInfo model);

        void Delete(String[] ids);
        void Save();
    }
}
