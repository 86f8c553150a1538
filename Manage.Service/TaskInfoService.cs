/*
 * Implements ITaskInfoService over a TaskInfo repository and an AccessuserTask repository that
 * share one unit of work. Single-record writes stage their change and call Save at once. Bulk
 * Delete clears each task and the access-user links that point to it, then commits once.
 */
using System;
using System.Collections.Generic;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;

namespace Manage.Service
{
    public class TaskInfoService : ITaskInfoService
    {
        private readonly ITaskInfoRepository taskInfoRepository;
        private readonly IAccessuserTaskRepository accessuserTaskRepository;
        private readonly IUnitOfWork unitOfWork;
        public TaskInfoService(ITaskInfoRepository taskInfoRepository, IUnitOfWork unitOfWork, IAccessuserTaskRepository accessuserTaskRepository)
        {
            this.taskInfoRepository = taskInfoRepository;
            this.unitOfWork = unitOfWork;
            this.accessuserTaskRepository = accessuserTaskRepository;
        }

        public void Add(TaskInfo model)
        {
            taskInfoRepository.Add(model);
            Save();
        }
        public void Delete(Int32 id)
        {
            TaskInfo m = taskInfoRepository.GetById(id);
            taskInfoRepository.Delete(m);
            Save();
        }

        /// <summary>
        /// Receives an Int64 id and passes it straight to GetById, while Delete(Int32) looks
        /// records up with an int.
        /// </summary>
        public TaskInfo Get(Int64 id)
        {
            return taskInfoRepository.GetById(id);
        }

        public IEnumerable<TaskInfo> GetList()
        {
            return taskInfoRepository.GetAll();
        }

        public void Update(TaskInfo model)
        {
            taskInfoRepository.Update(model);
            Save();
        }

        /// <summary>
        /// Delete 批量删除
        /// </summary>
        /// <param name="ids"></param>
        public void Delete(String[] ids)
        {
            // Each string is parsed as Int32 and used both as the task's TaskID and as the links'
            // TaskId. Both deletions for one id happen in the same pass and are committed together
            // by the Save after the loop.
            foreach (var s in ids)
            {
                Int32 key;
                Int32.TryParse(s, out key);
                //删除任务
                taskInfoRepository.Delete(m => m.TaskID == key);
                //删除用户拥有的任务
                accessuserTaskRepository.Delete(m => m.TaskId == key);
            }
            Save();
        }

        public void Save()
        {
            unitOfWork.Commit();
        }

    }
}
