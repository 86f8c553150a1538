/*
 * Declares ModuleElement management: add-or-update, bulk delete, and listing by module id for a
 * login user. LoadWithAccess takes an access type and a first id and returns untyped objects.
 */
using Manage.Model.Models;
using System;
using System.Collections.Generic;

namespace Manage.Service
{
    public interface IModuleEleManagerService
    {
        void AddOrUpdate(ModuleElement model);
        void Delete(String[] Ids);       
        List<ModuleElement> LoadByModuleId(String loginUser, String moduleId);

        List<object> LoadWithAccess(String loginUser, string accessType, string firstId, String moduleId);

    }
}
