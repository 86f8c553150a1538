// Part of the stand-in for the permission library (no registry serves it): its Add gives a row
// posted without an id (the model binder turns an empty Id box into null) a new GUID id.
using System;
using Manage.Model.Models;

namespace OpenAuth.App
{
    internal static class EntityIds
    {
        public static T WithId<T>(this T entity) where T : Entity
        {
            if (string.IsNullOrEmpty(entity.Id))
            {
                entity.Id = Guid.NewGuid().ToString();
            }
            return entity;
        }
    }
}
