using System;
using System.Collections.Generic;
using Manage.Model.Models;

namespace Manage.Service
{
    /// <summary>
    /// Hypervisor state per site.
    /// </summary>
    public interface IXenServerStateService
    {

        XenServerState Get(Int32 id);
        IEnumerable<XenServerState> GetList();

        void Add(XenServerState model);

        void Delete(Int32 id);

        void Update(XenServerState model);

        void Save();

        /// <summary>
        /// Rows for one site, with agent rows first.
        /// </summary>
        IEnumerable<XenServerState> GetListByUserId(Guid userId);


    }
}
