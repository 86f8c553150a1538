/*
 * Declares CRUD over Catalog records keyed by Int32, with Save as a separate member.
 */
using System;
using System.Collections.Generic;
using Manage.Model;
using Manage.Model.Models;


namespace Manage.Service
{
    public interface ICatalogService
    {
        Catalog Get(Int32 id);
        IEnumerable<Catalog> GetList();
        void Add(Catalog model);
        void Delete(Int32 id);
        void Update(Catalog model);
        void Save();
    }
}
