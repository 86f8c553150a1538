/*
 * Gives each new instance a fresh Guid string Id, which a later assignment can replace.
 */
using System;

namespace Manage.Model.Models
{
    public abstract class Entity
    {
        public string Id { get; set; }
        public Entity()
        {
            Id = Guid.NewGuid().ToString();

        }
    }
}
