/*
 * Wraps the catalog repository: Add, Delete and Update each change one Catalog and commit
 * immediately through the unit of work, while Get and GetList read without committing.
 */
using System.Collections.Generic;
using Manage.Data.Infrastructure;
using Manage.Data.Repository;
using Manage.Model.Models;

namespace Manage.Service
{
    public class CatalogService : ICatalogService
    {
        private readonly ICatalogRepository catalogRepository;
        private readonly IUnitOfWork unitOfWork;

        public CatalogService(ICatalogRepository catalogRepository, IUnitOfWork unitOfWork)
        {
            this.catalogRepository = catalogRepository;
            this.unitOfWork = unitOfWork;
        }

        /// <summary>
        /// 添加目录
        /// </summary>
        /// <param name="model"></param>
        public void Add(Catalog model)
        {
            catalogRepository.Add(model);
            Save();
        }

        /// <summary>
        /// 删除目录
        /// </summary>
        public void Delete(int id)
        {
            // Loaded by id first because the repository deletes by entity.
            var model = catalogRepository.GetById(id);
            catalogRepository.Delete(model);            
            Save();
        }

        /// <summary>
        /// 根据Id获取目录
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public Catalog Get(int id)
        {
            return catalogRepository.GetById(id);
        }

        public IEnumerable<Catalog> GetList()
        {
            // Returns the repository's sequence unchanged, with no materialising here.
            return catalogRepository.GetAll();
        }
        /// <summary>
        /// 更新目录
        /// </summary>
        /// <param name="model"></param>
        public void Update(Catalog model)
        {
            // Committed right away, so later reads see the change without a separate Save call.
            catalogRepository.Update(model);
            Save();            
        }

        /// <summary>
        /// 保存
        /// </summary>
        public void Save()
        {            
            unitOfWork.Commit();
        }
    }
}
