/*
 * Stores which tasks each access user may use, as one AccessuserTask row per user and task pair,
 * and commits every change through the shared unit of work. Update and AddList replace a user's
 * rows outright rather than merging: they delete all of that user's existing rows, then insert one
 * active row for each task id string that parses as an integer. Both commit once at the end, so
 * the delete and the inserts go out together. Reads go straight to the repository.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;

namespace Manage.Service
{
    public class AccessuserTaskService : IAccessuserTaskService
    {
        private readonly IAccessuserTaskRepository accessuserTaskRepository;
        private readonly IUnitOfWork unitOfWork;

        public AccessuserTaskService(IAccessuserTaskRepository accessuserTaskRepository, IUnitOfWork unitOfWork)
        {
            this.accessuserTaskRepository = accessuserTaskRepository;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="model"></param>
        public void Add(AccessuserTask model)
        {
            accessuserTaskRepository.Add(model);
            Save();
        }

        /// <summary>
        /// 删除
        /// </summary>
        public void Delete(int id)
        {
            // The row is loaded first because the repository's Delete takes the entity rather than
            // the key.
            var model = accessuserTaskRepository.GetById(id);            
            accessuserTaskRepository.Delete(model);
            Save();
        }

        /// <summary>
        /// 根据Id获取
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public AccessuserTask Get(int id)
        {
            return accessuserTaskRepository.GetById(id);
        }


        public IEnumerable<AccessuserTask> GetList()
        {
            return accessuserTaskRepository.GetAll();
        }


        /// <summary>
        /// 更新权限
        /// </summary>
        /// <param name="model"></param>
        /// <param name="taskIds"></param>
        public void Update(AccessuserTask model, string[] taskIds)
        {
            // Replacing, not merging: every existing row for this user is removed, so after Save
            // the stored set matches taskIds.
            if (accessuserTaskRepository.Table.Any(m => m.AccessUserID == model.AccessUserID))
            {
                //已存在权限，移除已有旧权限
                accessuserTaskRepository.Delete(m=>m.AccessUserID == model.AccessUserID);
            }
                        
            // A null taskIds adds nothing, so the user is left with no rows once Save runs.
            if (taskIds != null)
            {
                foreach (var t in taskIds)
                {
                    int taskId;
                    // Entries that are not integers are skipped silently; for example
                    // {"3","x","5"} yields rows for tasks 3 and 5 only.
                    if (int.TryParse(t, out taskId))
                    {
                        accessuserTaskRepository.Add(new AccessuserTask()
                        {
                            AccessUserID = model.AccessUserID,
                            TaskId = taskId,
                            Actived = true,
                            ActiveDate = DateTime.Now
                        });
                    }
                }
            }
            // One commit covers both the removal and the inserts.
            Save();
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {            
            unitOfWork.Commit();
        }

        public void AddList(string[] accessUserIds, string[] taskIds)
        {
            // Each id that parses as a Guid gets the same task set; an unparseable id is skipped
            // entirely, so its existing rows are neither removed nor replaced.
            foreach(string  accessUserId in accessUserIds)
            {
                Guid accessGuid;
                if (Guid.TryParse(accessUserId, out accessGuid))
                {
                    //移除已有旧权限
                    accessuserTaskRepository.Delete(m => m.AccessUserID == accessGuid);
                    foreach (var t in taskIds)
                    {
                        int taskId;
                        if (int.TryParse(t, out taskId))
                        {
                            accessuserTaskRepository.Add(new AccessuserTask()
                            {
                                AccessUserID = accessGuid,
                                TaskId = taskId,
                                Actived = true,
                                ActiveDate = DateTime.Now
                            });
                        }
                    }
                }
            }
            // Committed once after the loop, so a single call covers the deletes and inserts for
            // every user.
            Save();
        }

        public IEnumerable<int> SelectTaskIdList(Guid accessUserId)
        {
            // ToList runs the query at once and returns only the TaskId column; an unknown user
            // gives an empty list.
            return accessuserTaskRepository.Table.Where(m=>m.AccessUserID== accessUserId).Select(m => m.TaskId).ToList();
        }
    }
}
