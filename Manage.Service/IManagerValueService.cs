/*
 * Declares CRUD over ManagerValue records keyed by int, with Save as a separate member.
 */
using System.Collections.Generic;
using Manage.Model.Models;


namespace Manage.Service
{
    public interface IManagerValueService
    {
        ManagerValue Get(int id);
        IEnumerable<ManagerValue> GetList();
        void Add(ManagerValue model);
        void Delete(int id);
        void Update(ManagerValue model);
       
        void Save();
    }
}
