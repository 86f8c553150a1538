/*
 * Alert task settings posted from a form: task and execution types as ints; start date, start
 * time, execution time and timeout as strings; the sender email and password; an Action text; and
 * the task id and description.
 */
using Manage.Model.Models;
using System;
using System.Web;

namespace Manage.Web.ViewModels
{
    public class AlertSettingModel
    {

        public int TaskType { get; set; }

        public string BeginDate { get; set; }

        public string BeginTime { get; set; }

        public int ExecuteType { get; set; }

        public string ExecuteTime { get; set; }
        public string Timeout { get; set; }

        public string SendEmail { get; set; }
        public string SendEmailPwd { get; set; }

        public string Action { get; set; }

        public int TaskId { get; set; }



        public string TaskDes { get; set; }
    }

}
