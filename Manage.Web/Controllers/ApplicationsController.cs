/*
 * Exposes application records as JSON endpoints that forward to the AppManager set on the App
 * property. GetList returns the manager's list serialized as is. Delete, Add and Update accept
 * POST only and carry the Authenticate attribute. Each of them wraps its single manager call so
 * that an exception becomes a Response with code 500 and the exception text, while success returns
 * a fresh Response unchanged.
 */
using Infrastructure;
using Manage.Service;
using Manage.Mvc.Models;
using Manage.Web.Core;
using OpenAuth.App;
using OpenAuth.App.Request;
using Manage.Model.Models;
using System;
using System.Web;
using System.Web.Http;
using System.Web.Mvc;

namespace Manage.Web.Controllers
{
    public class ApplicationsController : BaseController
    {
        public ApplicationsController(IManagerLogService managerLogService) : base(managerLogService)
        {
        }

        /// <summary>
        /// 应用管理
        /// </summary>
        public AppManager App { get; set; }


        /// <summary>
        /// Has no Authenticate attribute, unlike the three actions that change data.
        /// </summary>
        public String GetList([FromUri]QueryAppListReq request)
        {
            return JsonHelper.Instance.Serialize(App.GetList(request));
        }

        /// <summary>
        /// The POST attribute is written with its full namespace because both System.Web.Http and
        /// System.Web.Mvc are imported and each defines one.
        /// </summary>
        [Authenticate]
        [System.Web.Mvc.HttpPost]
        public String Delete(string[] ids)
        {
            var result = new Response();
            try
            {
                // All ids go to the manager in one call; any exception it throws is reported in
                // the result rather than rethrown.
                App.Delete(ids);
            }
            catch (Exception ex)
            {
                result.Code = 500;
                result.Message = ex.Message;
            }

            return JsonHelper.Instance.Serialize(result);
        }

        [Authenticate]
        [System.Web.Mvc.HttpPost]
        public String Add(Application obj)
        {
            var result = new Response();
            try
            {
                App.Add(obj);
            }
            catch (Exception ex)
            {
                result.Code = 500;
                result.Message = ex.Message;

            }

            return JsonHelper.Instance.Serialize(result);
        }

        [Authenticate]
        [System.Web.Mvc.HttpPost]
        public String Update(Application obj)
        {
            var result = new Response();
            try
            {
                App.Update(obj);
            }
            catch (Exception ex)
            {
                result.Code = 500;
                result.Message = ex.Message;

            }

            return JsonHelper.Instance.Serialize(result);
        }
    }
}
