/*
 * Declares per-user authorization. An IAuthService holds a User and its role ids and returns lists
 * of Org, Resource, ModuleElement, Module and Role. IAuthoriseFactory builds one from a login name
 * or a user Guid.
 */
using Manage.Model.Models;
using System;
using System.Collections.Generic;

namespace Manage.Service
{
    public interface IAuthService
    {
        User User { get; set; }
        List<string> UserRoleIds { get; }

        List<Org> GetOrgs();

        List<Resource> GetResources();

        List<ModuleElement> GetModuleElements();

        List<Module> GetModules();

        List<Role> GetRoles();

    }

    public interface IAuthoriseFactory
    {
        IAuthService Create(string loginUser);

        IAuthService Create(Guid userId);
    }
}
