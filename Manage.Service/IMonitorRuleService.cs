/*
 * Declares the MonitorRule contract keyed by string: CRUD, Save, bulk delete by ids, and AddList,
 * which takes access user id strings and rule id strings together.
 */
using System;
using System.Collections.Generic;
using Manage.Model.Models;

namespace Manage.Service
{
    public interface IMonitorRuleService
    {
        MonitorRule Get(String id);
        IEnumerable<MonitorRule> GetList();
        void Add(MonitorRule model);
        void Delete(String id);
        void Delete(String[] ids);
        void Update(MonitorRule model);
        void AddList(String[] accessUserIds, String [] ruleIds);
        void Save();
    }
}
