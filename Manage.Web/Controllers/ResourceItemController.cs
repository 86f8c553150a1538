/*
 * Handles function resource items through several pages that only return views, plus JSON
 * endpoints that add, update, list and delete items through App. AddForShare also uses ResourceApp
 * to create a holding resource node first and then attaches the new item to it. Write actions
 * follow the pattern of putting code 500 and the exception message into the inherited Result and
 * always returning it serialized.
 */
using System;
using System.Web.Mvc;
using Infrastructure;
using Manage.Mvc.Models;
using Manage.Service;
using OpenAuth.App;
using Manage.Model.Models;
namespace Manage.Web.Controllers
{
    /// <summary>
    /// 功能资源
    /// </summary>
    public class ResourceItemController : BaseController
    {
        public ResourceItemController(IManagerLogService managerLogService) : base(managerLogService)
        {
        }

        /// <summary>
        /// 功能应用
        /// </summary>
        public ResourceItemApp App { get; set; }
        /// <summary>
        /// 资源应用
        /// </summary>
        public ResourceApp ResourceApp { get; set; }

        /// <summary>
        /// 首页
        /// </summary>
        [Authenticate]
        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// 首页
        /// </summary>
        [Authenticate]
        public ActionResult UserIndex()
        {
            return View();
        }

        [Authenticate]
        public ActionResult RoleIndex()
        {
            return View();
        }
        [Authenticate]
        public ActionResult OrgIndex()
        {
            return View();
        }

        [Authenticate]
        public ActionResult DataAuthorityIndex()
        {
            return View();
        }

        /// <summary>
        /// 添加功能
        /// </summary>
        /// <param name="obj">功能信息</param>
        [HttpPost]
        public string Add(ResourceItem obj)
        {
            try
            {
                App.Add(obj);
            }
            catch (System.Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return JsonHelper.Instance.Serialize(Result);
        }


        /// <summary>
        /// 添加分享功能，分享功能默认调用此方法
        /// 会自动先创建资源节点，再添加功能，然后将功能ID返回给前端
        /// </summary>
        /// <param name="obj">功能信息，其中资源ID可空</param>
        [HttpPost]
        public string AddForShare(ResourceItem obj)
        {
            // Id stays empty unless both adds succeed, so an empty JSON string tells the client
            // the call failed. Any exception is swallowed without details.
            string Id = "";
            try
            {
                // The new resource id is "system" followed by CommonHelper.CreateNo(). It is
                // reused as the item's ResourceId and as the return value.
                string systemAutoCreateResouceId = "system" + CommonHelper.CreateNo();

                //自动创建资源节点
                Resource systemAutoCreateResouce = new Resource();
                systemAutoCreateResouce.Id = systemAutoCreateResouceId;
                systemAutoCreateResouce.Name = "分享功能自动生成";
                systemAutoCreateResouce.SortNo = 0;
                systemAutoCreateResouce.Description = "分享功能自动生成";
                systemAutoCreateResouce.AppId = "110";
                systemAutoCreateResouce.AppName = "OpenAuth.Net";
                // The resource is added before the item, since the item is then pointed at its id.
                ResourceApp.Add(systemAutoCreateResouce);

                obj.ResourceId = systemAutoCreateResouceId;
                App.Add(obj);
                // The value sent back is the generated resource id.
                Id = systemAutoCreateResouceId;
            }
            catch (System.Exception)
            {
                Id = "";
            }

            return JsonHelper.Instance.Serialize(Id);
        }


        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="obj">功能信息</param>
        [HttpPost]
        public string Update(ResourceItem obj)
        {
            try
            {
                App.Update(obj);
            }
            catch (System.Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return JsonHelper.Instance.Serialize(Result);
        }


        /// <summary>
        /// 根据查询条件获取功能列表
        /// </summary>
        /// <param name="request">请求参数</param>
        public string Load([System.Web.Http.FromUri]OpenAuth.App.Request.QueryResourceItemListReq request)
        {
            // request is bound from the query string through FromUri, and App.Load's result is
            // serialized as it is.
            return JsonHelper.Instance.Serialize( App.Load(request));
        }

        /// <summary>
        /// 删除功能
        /// </summary>
        /// <param name="ids">删除的功能列表</param>
        [HttpPost]
        public string Delete(string[] ids)
        {
            try
            {
                // ids is bound from the posted form as an array.
                App.Delete(ids);
            }
            catch (System.Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return JsonHelper.Instance.Serialize(Result);
        }
    }
}
