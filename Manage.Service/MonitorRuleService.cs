/*
 * Implements IMonitorRuleService over two repositories: one for MonitorRule records and one for
 * the AccessuserRule links between access users and rules. Every write method stages its changes
 * and then calls Save, which commits through the injected unit of work, so each call commits on
 * its own. Bulk Delete and AddList change both repositories before their single commit.
 */
using System;
using System.Collections.Generic;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;

namespace Manage.Service
{
    public class MonitorRuleService : IMonitorRuleService
    {
        private readonly IMonitorRuleRepository monitorRuleRepository;
        private readonly IAccessuserRuleRepository accessuserRuleRepository;
        private readonly IUnitOfWork unitOfWork;

        public MonitorRuleService(IMonitorRuleRepository monitorRuleRepository, IUnitOfWork unitOfWork, IAccessuserRuleRepository accessuserRuleRepository)
        {
            this.monitorRuleRepository = monitorRuleRepository;
            this.unitOfWork = unitOfWork;
            this.accessuserRuleRepository = accessuserRuleRepository;
        }

        public void Add(MonitorRule model)
        {
            monitorRuleRepository.Add(model);
            Save();
        }
        public void Delete(String id)
        {
            MonitorRule m = monitorRuleRepository.GetById(id);
            monitorRuleRepository.Delete(m);
            Save();
        }

        public MonitorRule Get(String id)
        {
            return monitorRuleRepository.GetById(id);
        }

        public IEnumerable<MonitorRule> GetList()
        {
            return monitorRuleRepository.GetAll();
        }

        public void Update(MonitorRule model)
        {
            monitorRuleRepository.Update(model);
            Save();
        }

        /// <summary>
        /// Delete 批量删除
        /// </summary>
        /// <param name="ids"></param>
        public void Delete(String[] ids)
        {
            // Each id removes the matching MonitorRule and every AccessuserRule whose RuleId
            // equals it, so no link is left naming a deleted rule. Save runs once, after the loop.
            foreach (var id in ids)
            {
                monitorRuleRepository.Delete(m => m.Id == id);
                accessuserRuleRepository.Delete(m => m.RuleId == id);//删除用户拥有的规则
            }

            Save();
        }

        /// <summary>
        /// Replaces rather than appends: each user's existing AccessuserRule rows are deleted, and
        /// one new row is added per rule id. For example, users u1 and u2 with rules r1, r2 and r3
        /// give six new rows. An empty ruleIds leaves both users with no rules.
        /// </summary>
        public void AddList(string[] accessUserIds, string[] ruleIds)
        {
            foreach (string id in accessUserIds)
            {
                Guid userId;
                // Ids that do not parse as a Guid are skipped without error.
                if (Guid.TryParse(id, out userId))
                {
                    accessuserRuleRepository.Delete(m => m.AccessUserID == userId);
                    foreach (String ruleId in ruleIds)
                    {
                        // Each link gets a fresh Guid string as its Id and is stored active,
                        // stamped with the current local time.
                        accessuserRuleRepository.Add(new AccessuserRule()
                        {
                            Id = Guid.NewGuid().ToString(),
                            AccessUserID = userId,
                            RuleId = ruleId,
                            Actived = true,
                            ActiveDate = DateTime.Now
                        });
                    }
                }
            }

            Save();
        }

        public void Save()
        {
            unitOfWork.Commit();
        }
    }
}
