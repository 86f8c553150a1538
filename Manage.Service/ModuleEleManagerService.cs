/*
 * Edits module elements and lists the ones a login may see. Listing goes through AuthoriseFactory,
 * so results are limited to the elements returned by that user's IAuthService, and an unknown
 * account makes Create throw. LoadWithAccess adds a flag to each element saying whether a
 * relevance row of the given kind links firstId to it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Manage.Data;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;

namespace Manage.Service
{
    public class ModuleEleManagerService:IModuleEleManagerService
    {
        private readonly IUnitOfWork unitOfWork;
        private readonly IRelevanceRepository relRepository;
        private readonly IModuleElementRepository elemRepository;        
        private readonly IAuthoriseFactory authoriseFactory;
        
        public ModuleEleManagerService(IUnitOfWork unitOfWork, IRelevanceRepository relRepository, IModuleElementRepository elemRepository, IAuthoriseFactory authoriseFactory)
        {
            this.unitOfWork = unitOfWork;
            this.relRepository = relRepository;
            this.elemRepository = elemRepository;
            this.authoriseFactory = authoriseFactory;
        }


        public void AddOrUpdate(Model.Models.ModuleElement model)
        {
            // An empty-string Id marks a new element; any other value, null included, goes to
            // Update.
            if (model.Id == string.Empty)
                elemRepository.Add(model);
            else
                elemRepository.Update(model);
            unitOfWork.Commit();
        }

        public void Delete(string[] Ids)
        {
            // All listed ids are removed with a single commit.
            elemRepository.Delete(u => Ids.Contains(u.Id));
            unitOfWork.Commit();
        }




        public List<ModuleElement> LoadByModuleId(string loginUser, string moduleId)
        {
            var list = new List<ModuleElement>();
            var manager = authoriseFactory.Create(loginUser);
            // An empty moduleId, or a user with no visible elements, returns an empty list.
            // GetModuleElements runs again on the next line, so the elements are fetched twice.
            if (moduleId!=string.Empty && manager.GetModuleElements().Any())
            {
                list = manager.GetModuleElements().Where(u => u.ModuleId == moduleId).OrderBy(u => u.Sort).ToList();
            }
            return list;
        }

        /// <summary>
        /// 获取模块元素及权限
        /// </summary>
        /// <param name="loginUser">登录用户账号</param>
        /// <param name="accessType">权限类型</param>
        /// <param name="firstId">权限所属主体</param>
        /// <param name="moduleId">模块Id</param>
        /// <returns>模块元素</returns>
        public List<object> LoadWithAccess(string loginUser, string accessType, string firstId, string moduleId)
        {

            var manager = authoriseFactory.Create(loginUser);
            if (moduleId != string.Empty && manager.GetModuleElements().Any())
            {
                var all = manager.GetModuleElements().Where(u => u.ModuleId == moduleId);

                if (all.Any())
                {
                    // Access is true when a relevance row exists with Key accessType, FirstId
                    // firstId and SecondId the element id. One Get is made per element, so 5
                    // elements mean 5 lookups.
                    return all.Select(u => new { Id = u.Id, Name = u.Name, ModuleId = u.ModuleId, DomId = u.DomId, Access = relRepository.Get(_u => _u.Key == accessType && _u.FirstId == firstId && _u.SecondId == u.Id) != null }).ToList<object>();
                }
            }
            // Every case that produces no rows above returns an empty list rather than null.
            return new List<object>();           
            
        }
    }
}
