using System;
using System.Collections.Generic;
using Manage.Model.Models;
using Manage.Data.Infrastructure;
using Newtonsoft.Json;
using Manage.Core.Common;
using Manage.Data;
using System.Data.Entity;

namespace Manage.Service
{
    /// <summary>
    /// Hypervisor state per site.
    /// Contract for XenServerState records; Add, Update and Delete stage changes, which persist
    /// only when Save is called.
    /// </summary>
    public interface IXenServerStateService
    {

        XenServerState Get(Int32 id);
        IEnumerable<XenServerState> GetList();

        void Add(XenServerState model);

        void Delete(Int32 id);

        void Update(XenServerState model);

        /// <summary>
        /// Call after Add, Update or Delete to persist the pending changes.
        /// </summary>
        void Save();

        /// <summary>
        /// Rows for one site, with agent rows first.
        /// </summary>
        IEnumerable<XenServerState> GetListByUserId(Guid userId);


    }
}
