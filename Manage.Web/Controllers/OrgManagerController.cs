/*
 * Exposes organisation management as a view page plus actions that return JSON strings. Loading
 * and writing are delegated to the OrgApp property, which the constructor does not set, so it must
 * be assigned before any action runs. Write actions catch every exception and put code 500 and its
 * message into the inherited Result. They always return that Result serialized, so failures reach
 * the client as JSON rather than an error page.
 */
using System.Collections.Generic;
using System.Web.Mvc;
using Infrastructure;
using Manage.Mvc.Models;
using Manage.Service;
using OpenAuth.App;
using Manage.Model.Models;



namespace Manage.Web.Controllers
{
    /// <summary>
    /// 机构管理
    /// </summary>
    public class OrgManagerController : BaseController
    {
        public OrgManagerController(IManagerLogService managerLogService) : base(managerLogService)
        {
        }

        /// <summary>
        /// 机构应用对象
        /// </summary>
        public OrgManagerApp OrgApp { get; set; }

        [Authenticate]
        public ActionResult Index()
        {
            return View();
        }

        public string LoadForUser(string firstId)
        {
            // Returns the orgs related to the given firstId, serialized as a JSON array.
            List<Org> list = OrgApp.LoadForUser(firstId);
            return JsonHelper.Instance.Serialize(list);
        }

        public string LoadForRole(string firstId)
        {
            List<Org> list = OrgApp.LoadForRole(firstId);
            return JsonHelper.Instance.Serialize(list);
        }

        [HttpPost]
        public string Add(Org org)
        {
            try
            {
                OrgApp.Add(org);
            }
            catch (System.Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            // Result is sent back as it is when no exception occurred.
            return JsonHelper.Instance.Serialize(Result);
        }

        [HttpPost]
        public string Update(Org org)
        {
            try
            {
                OrgApp.Update(org);
            }
            catch (System.Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return JsonHelper.Instance.Serialize(Result);
        }

        [HttpPost]
        public string Delete(string[] ids)
        {
            try
            {
                OrgApp.DelOrg(ids);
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
