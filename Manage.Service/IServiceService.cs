/*
 * Declares CRUD over Service records keyed by Int32. The model type is written fully qualified
 * because, inside namespace Manage.Service, the bare name Service resolves to the namespace
 * itself.
 */
using System;
using System.Collections.Generic;

using Manage.Model.Models;


namespace Manage.Service
{
    public interface IServiceService
    {

        Manage.Model.Models.Service Get(Int32 id);
        IEnumerable<Manage.Model.Models.Service> GetList();

        void Add(Manage.Model.Models.Service model);

        void Delete(Int32 id);

        void Update(Manage.Model.Models.Service model);

        void Save();
    }
}
