/*
 * Posts assignment changes from one firstId to a batch of secIds, with the kind of link selected
 * by type, and delegates each to the App property. Three pairs of actions cover plain relations,
 * per-table field rights (tablename) and per-record data rights (tablename plus dataId). Every
 * action has the same shape: call App, and on any exception set Result.Code to 500 and
 * Result.Message to the exception text. The action then returns Result serialized as JSON, so the
 * client checks Code rather than the HTTP status.
 */
using System;
using System.Web.Mvc;
using Infrastructure;
using Manage.Service;
using OpenAuth.App;

namespace Manage.Web.Controllers
{
    /// <summary>
    /// 授权管理
    /// </summary>
    public class RelevanceManagerController : BaseController
    {
        public RelevanceManagerController(IManagerLogService managerLogService) : base(managerLogService)
        {
        }

        /// <summary>
        /// 关系应用对象
        /// </summary>
        public RevelanceManagerApp App { get; set; }

        /// <summary>
        /// 批量分配
        /// </summary>
        [HttpPost]
        public string Assign(string type, string firstId, string[] secIds)
        {
            try
            {
                // type, firstId and secIds pass through unchanged, and App.Assign decides what
                // they mean.
                App.Assign(type, firstId, secIds);
            }
            catch (System.Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return JsonHelper.Instance.Serialize(Result);
        }

        /// <summary>
        /// 取消批量分配
        /// </summary>
        [HttpPost]
        public string UnAssign(string type, string firstId,string[] secIds)
        {
            try
            {
                // Mirrors Assign with the same arguments, removing the links instead.
                App.UnAssign(type, firstId, secIds);
            }
            catch (System.Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return JsonHelper.Instance.Serialize(Result);
        }


        #region 字段权限

        /// <summary>
        /// 批量分配
        /// </summary>
        [HttpPost]
        public string AssignField(string type, string firstId, string[] secIds,string tablename)
        {
            try
            {
                // tablename narrows the assignment to the fields of one table.
                App.AssignField(type, firstId, secIds,tablename);
            }
            catch (System.Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return JsonHelper.Instance.Serialize(Result);
        }

        /// <summary>
        /// 取消批量分配
        /// </summary>
        [HttpPost]
        public string UnAssignField(string type, string firstId, string[] secIds,string tablename)
        {
            try
            {
                // Mirrors AssignField with the same four arguments.
                App.UnAssignField(type, firstId, secIds,tablename);
            }
            catch (System.Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return JsonHelper.Instance.Serialize(Result);
        }
        #endregion

        #region 数据权限

        /// <summary>
        /// 批量分配
        /// </summary>
        [HttpPost]
        public string AssignDataAuthority(string type, string firstId, string[] secIds,string tablename, string dataId)
        {
            try
            {
                // dataId narrows it further to one record of tablename.
                App.AssignDataAuthority(type, firstId, secIds,tablename,dataId);
            }
            catch (System.Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return JsonHelper.Instance.Serialize(Result);
        }

        /// <summary>
        /// 取消批量分配
        /// </summary>
        [HttpPost]
        public string UnAssignDataAuthority(string type, string firstId, string[] secIds,string tablename, string dataId)
        {
            try
            {
                // Error handling is the same as in the other actions, so a failure only changes
                // Result.
                App.UnAssignDataAuthority(type, firstId, secIds,tablename,dataId);
            }
            catch (System.Exception ex)
            {
                Result.Code = 500;
                Result.Message = ex.Message;
            }
            return JsonHelper.Instance.Serialize(Result);
        }
        #endregion
    }
}
