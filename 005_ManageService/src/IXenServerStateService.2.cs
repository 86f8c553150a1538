using Manage.Data.Infrastructure;
using Manage.Data.Repositories;
using Manage.Model.Models;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using Manage.Core.Common;
using Manage.Data;
using System.Data.Entity;
namespace Manage.Service
{
    /// <summary>
    /// Contract for XenServerState records; Add, Update and Delete stage changes, which persist
    /// only when Save is called.
    /// </summary>
    public interface IXenServerStateService
    {
        XenServerState Get(int id);
        IEnumerable<XenServerState> GetList();
        void Add(XenServerState model);
        void Delete(int id);
        void Update(XenServerState model);
        IEnumerable<XenServerState> GetListByUserId(Guid userId);
        /// <summary>
        /// Call after Add, Update or Delete to persist the pending changes.
        /// </summary>
        void Save();
    }
}
